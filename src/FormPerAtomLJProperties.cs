/*
 * Dialog that collects Lennard-Jones parameters and a tip surface for a FilterPerAtomLJ. The
 * caller must assign filter before showing the form, because Load reads the filter's tip and then
 * resets the unit lists. The tip is replaced by clicking its picture or info label. Apply passes
 * every text box and unit list to the filter as raw strings, then sets the tip and hides the form.
 * Nothing is parsed here, so the text the user typed reaches the filter unchecked by this form.
 */
namespace Nano_Visualizer
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Properties dialog for the per-atom Lennard-Jones filter.
	/// </summary>
	public class FormPerAtomLJProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtRealWorldTipWidth;
		private System.Windows.Forms.ComboBox cmbRealWorldSampleWidthUnit;
		private System.Windows.Forms.TextBox txtAtomLayersIncluded;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.ComboBox cmbHardSphereRadiusUnit;
		private System.Windows.Forms.ComboBox cmbRealWorldTipWidthUnit;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtRealWorldSampleWidth;
		private System.Windows.Forms.ComboBox cmbWellDepthUnit;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtWellDepth;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox picTip;
		private System.Windows.Forms.TextBox txtHardSphereRadius;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblTipInfo;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label8;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		//variables
		public FilterPerAtomLJ filter;

		/// <summary>
		/// Tip held between Load and Apply; null when the filter had none and no file has been
		/// loaded.
		/// </summary>
		private Surface tip;

		public FormPerAtomLJProperties()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.lblTipInfo = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.txtHardSphereRadius = new System.Windows.Forms.TextBox();
			this.picTip = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtWellDepth = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cmbWellDepthUnit = new System.Windows.Forms.ComboBox();
			this.txtRealWorldSampleWidth = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cmbRealWorldTipWidthUnit = new System.Windows.Forms.ComboBox();
			this.cmbHardSphereRadiusUnit = new System.Windows.Forms.ComboBox();
			this.butOK = new System.Windows.Forms.Button();
			this.txtAtomLayersIncluded = new System.Windows.Forms.TextBox();
			this.cmbRealWorldSampleWidthUnit = new System.Windows.Forms.ComboBox();
			this.txtRealWorldTipWidth = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 64);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(136, 16);
			this.label8.TabIndex = 33;
			this.label8.Text = "Real-world tip width:";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 16);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(168, 16);
			this.label9.TabIndex = 18;
			this.label9.Text = "Epsillon (Well depth/Energy constant):";
			// 
			// lblTipInfo
			// 
			this.lblTipInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblTipInfo.Location = new System.Drawing.Point(8, 128);
			this.lblTipInfo.Name = "lblTipInfo";
			this.lblTipInfo.Size = new System.Drawing.Size(256, 96);
			this.lblTipInfo.TabIndex = 25;
			this.lblTipInfo.Click += new System.EventHandler(this.lblTipInfo_Click);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(280, 8);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(256, 23);
			this.label4.TabIndex = 36;
			this.label4.Text = "Lennard-Jones Parameters:";
			// 
			// txtHardSphereRadius
			// 
			this.txtHardSphereRadius.Location = new System.Drawing.Point(168, 40);
			this.txtHardSphereRadius.Name = "txtHardSphereRadius";
			this.txtHardSphereRadius.Size = new System.Drawing.Size(120, 21);
			this.txtHardSphereRadius.TabIndex = 15;
			this.txtHardSphereRadius.Text = "2.0";
			// 
			// picTip
			// 
			this.picTip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picTip.Location = new System.Drawing.Point(8, 32);
			this.picTip.Name = "picTip";
			this.picTip.Size = new System.Drawing.Size(256, 96);
			this.picTip.TabIndex = 23;
			this.picTip.TabStop = false;
			this.picTip.Click += new System.EventHandler(this.picTip_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(256, 23);
			this.label1.TabIndex = 24;
			this.label1.Text = "Click to choose tip:";
			// 
			// txtWellDepth
			// 
			this.txtWellDepth.Location = new System.Drawing.Point(168, 16);
			this.txtWellDepth.Name = "txtWellDepth";
			this.txtWellDepth.Size = new System.Drawing.Size(120, 21);
			this.txtWellDepth.TabIndex = 14;
			this.txtWellDepth.Text = "0.20";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(144, 16);
			this.label3.TabIndex = 17;
			this.label3.Text = "Sigma (Hard sphere radius):";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(8, 112);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(144, 16);
			this.label13.TabIndex = 31;
			this.label13.Text = "Layers of atoms to include:";
			// 
			// label12
			// 
			this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label12.Location = new System.Drawing.Point(8, 136);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(392, 16);
			this.label12.TabIndex = 36;
			this.label12.Text = "Hard sphere radius of tip atoms assumed to be equal to σ.";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Controls.Add(this.cmbRealWorldTipWidthUnit);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.txtRealWorldTipWidth);
			this.groupBox1.Controls.Add(this.txtHardSphereRadius);
			this.groupBox1.Controls.Add(this.txtWellDepth);
			this.groupBox1.Controls.Add(this.cmbWellDepthUnit);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.cmbHardSphereRadiusUnit);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.label13);
			this.groupBox1.Controls.Add(this.cmbRealWorldSampleWidthUnit);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.txtRealWorldSampleWidth);
			this.groupBox1.Controls.Add(this.txtAtomLayersIncluded);
			this.groupBox1.Location = new System.Drawing.Point(280, 32);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(456, 160);
			this.groupBox1.TabIndex = 35;
			this.groupBox1.TabStop = false;
			// 
			// cmbWellDepthUnit
			// 
			this.cmbWellDepthUnit.DisplayMember = "0";
			this.cmbWellDepthUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbWellDepthUnit.Items.AddRange(new object[] {
																  "J (Joules - SI Unit)",
																  "kcal/mol (Kilocalories per mole)",
																  "kcal (Kilocalories)",
																  "erg (1.0e10-7 joules)",
																  "eV (Electron volts)"});
			this.cmbWellDepthUnit.Location = new System.Drawing.Point(288, 16);
			this.cmbWellDepthUnit.Name = "cmbWellDepthUnit";
			this.cmbWellDepthUnit.Size = new System.Drawing.Size(160, 21);
			this.cmbWellDepthUnit.TabIndex = 24;
			// 
			// txtRealWorldSampleWidth
			// 
			this.txtRealWorldSampleWidth.Location = new System.Drawing.Point(168, 88);
			this.txtRealWorldSampleWidth.Name = "txtRealWorldSampleWidth";
			this.txtRealWorldSampleWidth.Size = new System.Drawing.Size(120, 21);
			this.txtRealWorldSampleWidth.TabIndex = 26;
			this.txtRealWorldSampleWidth.Text = "5.12e-8";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 16);
			this.label2.TabIndex = 27;
			this.label2.Text = "Real-world sample width:";
			// 
			// cmbRealWorldTipWidthUnit
			// 
			this.cmbRealWorldTipWidthUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbRealWorldTipWidthUnit.Items.AddRange(new object[] {
																		  "m (metres - SI Unit)",
																		  "nm (nanometres 1.0e10-9)",
																		  "A (angstroms 1.0e10-10)"});
			this.cmbRealWorldTipWidthUnit.Location = new System.Drawing.Point(288, 64);
			this.cmbRealWorldTipWidthUnit.Name = "cmbRealWorldTipWidthUnit";
			this.cmbRealWorldTipWidthUnit.Size = new System.Drawing.Size(160, 21);
			this.cmbRealWorldTipWidthUnit.TabIndex = 34;
			// 
			// cmbHardSphereRadiusUnit
			// 
			this.cmbHardSphereRadiusUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbHardSphereRadiusUnit.Items.AddRange(new object[] {
																		 "m (metres - SI Unit)",
																		 "nm (nanometres 1.0e10-9)",
																		 "A (angstroms 1.0e10-10)"});
			this.cmbHardSphereRadiusUnit.Location = new System.Drawing.Point(288, 40);
			this.cmbHardSphereRadiusUnit.Name = "cmbHardSphereRadiusUnit";
			this.cmbHardSphereRadiusUnit.Size = new System.Drawing.Size(160, 21);
			this.cmbHardSphereRadiusUnit.TabIndex = 25;
			// 
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(656, 200);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(80, 24);
			this.butOK.TabIndex = 26;
			this.butOK.Text = "Apply";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
			// 
			// txtAtomLayersIncluded
			// 
			this.txtAtomLayersIncluded.Location = new System.Drawing.Point(168, 112);
			this.txtAtomLayersIncluded.Name = "txtAtomLayersIncluded";
			this.txtAtomLayersIncluded.Size = new System.Drawing.Size(280, 21);
			this.txtAtomLayersIncluded.TabIndex = 30;
			this.txtAtomLayersIncluded.Text = "3";
			// 
			// cmbRealWorldSampleWidthUnit
			// 
			this.cmbRealWorldSampleWidthUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbRealWorldSampleWidthUnit.Items.AddRange(new object[] {
																			 "m (metres - SI Unit)",
																			 "nm (nanometres 1.0e10-9)",
																			 "A (angstroms 1.0e10-10)"});
			this.cmbRealWorldSampleWidthUnit.Location = new System.Drawing.Point(288, 88);
			this.cmbRealWorldSampleWidthUnit.Name = "cmbRealWorldSampleWidthUnit";
			this.cmbRealWorldSampleWidthUnit.Size = new System.Drawing.Size(160, 21);
			this.cmbRealWorldSampleWidthUnit.TabIndex = 28;
			// 
			// txtRealWorldTipWidth
			// 
			this.txtRealWorldTipWidth.Location = new System.Drawing.Point(168, 64);
			this.txtRealWorldTipWidth.Name = "txtRealWorldTipWidth";
			this.txtRealWorldTipWidth.Size = new System.Drawing.Size(120, 21);
			this.txtRealWorldTipWidth.TabIndex = 32;
			this.txtRealWorldTipWidth.Text = "1.8e-7";
			// 
			// FormPerAtomLJProperties
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(746, 232);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.lblTipInfo);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.picTip);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormPerAtomLJProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Per-Atom Lennard Jones Potential Properties";
			this.Load += new System.EventHandler(this.FormTipChoose_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// A new Surface replaces tip only when loadFromFileOpenDialog reports success, and the
		/// label and picture are then refreshed from it. A cancelled or failed load keeps the
		/// previous tip.
		/// </summary>
		private void picTip_Click(object sender, System.EventArgs e)
		{
			Surface newTip = new Surface();
			if (!newTip.loadFromFileOpenDialog())
				return;
			tip = newTip;

			this.lblTipInfo.Text = tip.getInfo();
			tip.updatePicBox(this.picTip);
		}

		/// <summary>
		/// The info label shares the picture's click behaviour, so either area opens the chooser.
		/// </summary>
		private void lblTipInfo_Click(object sender, System.EventArgs e)
		{
			picTip_Click(sender, e);
		}

		private void butOK_Click(object sender, System.EventArgs e)
		{
			// The unit arguments are the visible item text, such as "A (angstroms 1.0e10-10)".
			// LJPotential.calcValues tells these apart by their leading letters.
			filter.storeLJValues_NoProcess(txtWellDepth.Text
				, this.cmbWellDepthUnit.Text
				, txtHardSphereRadius.Text
				, this.cmbHardSphereRadiusUnit.Text
				, txtRealWorldTipWidth.Text
				, this.cmbRealWorldTipWidthUnit.Text
				, txtRealWorldSampleWidth.Text
				, this.cmbRealWorldSampleWidthUnit.Text
				, txtAtomLayersIncluded.Text);

			filter.setTip(tip);

			// Hide keeps the form, and the values typed into it, for the next time it is shown.
			this.Hide();
		}

		private void FormTipChoose_Load(object sender, System.EventArgs e)
		{
			tip = filter.getTip();

			if (tip != null)
			{
				this.lblTipInfo.Text = tip.getInfo();
				tip.updatePicBox(this.picTip);
			}

			// Defaults are kcal/mol for well depth, angstroms for sigma and metres for both
			// widths, matching the designer texts 0.20, 2.0, 1.8e-7 and 5.12e-8. Load runs only
			// before the first showing, so later showings keep the user's choices.
			this.cmbWellDepthUnit.SelectedIndex = 1;
			this.cmbHardSphereRadiusUnit.SelectedIndex = 2;
			this.cmbRealWorldSampleWidthUnit.SelectedIndex = 0;
			this.cmbRealWorldTipWidthUnit.SelectedIndex = 0;
		}
	}
}
