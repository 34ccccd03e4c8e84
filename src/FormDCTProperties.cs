/*
 * Dialog that lets the user pick a tip surface for a FilterDCT and gives it back on Apply. The
 * caller must assign filter before showing the form, because Load reads the filter's current tip
 * into the dialog. A click on the picture or its info label loads a replacement through a file
 * dialog. Apply stores whichever tip is held and hides the form so the same instance can be shown
 * again.
 */
namespace Nano_Visualizer
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Properties dialog for the DCT filter.
	/// </summary>
	public class FormDCTProperties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox picTip;
		private System.Windows.Forms.Button butOK;
		private System.Windows.Forms.Label lblTipInfo;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		//variables
		public FilterDCT filter;

		/// <summary>
		/// Tip held by the dialog, starting as the filter's tip on Load; it stays null if the
		/// filter had none and no file has been loaded.
		/// </summary>
		private Surface tip;

		public FormDCTProperties()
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
			this.lblTipInfo = new System.Windows.Forms.Label();
			this.butOK = new System.Windows.Forms.Button();
			this.picTip = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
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
			// butOK
			// 
			this.butOK.Location = new System.Drawing.Point(184, 232);
			this.butOK.Name = "butOK";
			this.butOK.Size = new System.Drawing.Size(80, 24);
			this.butOK.TabIndex = 26;
			this.butOK.Text = "Apply";
			this.butOK.Click += new System.EventHandler(this.butOK_Click);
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
			// FormDCTProperties
			// 
			this.AcceptButton = this.butOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(274, 264);
			this.Controls.Add(this.butOK);
			this.Controls.Add(this.lblTipInfo);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.picTip);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormDCTProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DCT Properties";
			this.Load += new System.EventHandler(this.FormTipChoose_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The new tip replaces the shown one only when the load reports success. Otherwise the
		/// previous tip stays, and Apply passes that one to the filter.
		/// </summary>
		private void picTip_Click(object sender, System.EventArgs e)
		{
			Surface newTip = new Surface();

			if (newTip.loadFromFileOpenDialog())
			{
				tip = newTip;
				this.lblTipInfo.Text = tip.getInfo();
				tip.updatePicBox(this.picTip);
			}
		}

		private void lblTipInfo_Click(object sender, System.EventArgs e)
		{
			// The info label shares the picture's click behaviour, so either area opens the
			// chooser.
			picTip_Click(sender, e);
		}

		private void butOK_Click(object sender, System.EventArgs e)
		{
			// If nothing was ever loaded and the filter had no tip, this passes null.
			filter.setTip(tip);

			// Hiding keeps the instance and its tip alive for reuse.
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
		}
	}
}
