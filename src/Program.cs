/*
 * The main window of a surface-filtering program: the user loads an input surface, picks a filter,
 * and runs it on a background thread that passes its output back to the form through Invoke. The
 * output surface is the state the rest of the form shares. The paint handler redraws it with the
 * graphics of every checked tool. The current tool gets the mouse events over it and reports in
 * lblToolInfo. The export handlers save it as an image or as a text table. Loading a new input
 * clears the output, so tools and exports need another run first.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;

namespace Nano_Visualizer
{
	/// <summary>
	/// Description of frmMain.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		#region Variables
		private System.Windows.Forms.Button butRunFilter;
		private System.Windows.Forms.Button butShowOpenGL;
		private System.Windows.Forms.Button butExportImageHideTools;
		private System.Windows.Forms.Button butExportImageShowTools;
		private System.Windows.Forms.Button butStopFilter;
		private System.Windows.Forms.PictureBox picOutput;
		private System.Windows.Forms.Button butFilterProperties;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label lblToolsInUse;
		private System.Windows.Forms.Button butExportSDSData;
		private System.Windows.Forms.Button butToolProperties;
		private System.Windows.Forms.ComboBox cmbFilterSelect;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckedListBox chkListTools;
		private System.Windows.Forms.Label lblToolInfo;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblPerfectInfo;
		private System.Windows.Forms.PictureBox picPerfect;
		/// <summary>
		/// The input surface; null until a file loads, and set back to null when a load fails or is
		/// cancelled.
		/// </summary>
		private Surface perfect = null;
		private Filter filter = null;
		private FManager filterManager = new FManager();
		private TManager toolManager = new TManager();
		/// <summary>
		/// The latest filter run; it stays non-null after it finishes, and a stopped run is left
		/// suspended until the next Run click ends it.
		/// </summary>
		private Thread filterThread;
		private FormOpenGL formOpenGL = null;
		/// <summary>
		/// Result of the last run; null before any run and after a new input is chosen, which the
		/// paint, tool and export handlers check for.
		/// </summary>
		private Surface outputSurface;
		/// <summary>
		/// The tool selected or last checked in chkListTools; it gets mouse events only while
		/// curToolEnabled is true.
		/// </summary>
		private Tool curTool = null;
		private bool curToolEnabled = false;
		
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.Container components = null;	// Required designer variable.
		#endregion
		
		#region Constructors and Designer generated code
		
		/// <summary>
		/// Only builds the controls; the filter and tool lists are filled later, in frmMain_Load.
		/// </summary>
		public frmMain()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are disposed only on an explicit Dispose, not from the finalizer.
			if( disposing )
			{
				if ( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Both image export buttons are wired to ButExportImageClick, and butStopFilter starts
		/// disabled until a run begins.
		/// </summary>
		private void InitializeComponent()
		{
			this.picPerfect = new System.Windows.Forms.PictureBox();
			this.lblPerfectInfo = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblToolInfo = new System.Windows.Forms.Label();
			this.chkListTools = new System.Windows.Forms.CheckedListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.cmbFilterSelect = new System.Windows.Forms.ComboBox();
			this.butToolProperties = new System.Windows.Forms.Button();
			this.butExportSDSData = new System.Windows.Forms.Button();
			this.lblToolsInUse = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.butFilterProperties = new System.Windows.Forms.Button();
			this.picOutput = new System.Windows.Forms.PictureBox();
			this.butStopFilter = new System.Windows.Forms.Button();
			this.butExportImageShowTools = new System.Windows.Forms.Button();
			this.butExportImageHideTools = new System.Windows.Forms.Button();
			this.butShowOpenGL = new System.Windows.Forms.Button();
			this.butRunFilter = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// picPerfect
			// 
			this.picPerfect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picPerfect.Location = new System.Drawing.Point(8, 32);
			this.picPerfect.Name = "picPerfect";
			this.picPerfect.Size = new System.Drawing.Size(256, 256);
			this.picPerfect.TabIndex = 0;
			this.picPerfect.TabStop = false;
			this.picPerfect.Click += new System.EventHandler(this.picPerfect_Click);
			// 
			// lblPerfectInfo
			// 
			this.lblPerfectInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblPerfectInfo.Location = new System.Drawing.Point(8, 288);
			this.lblPerfectInfo.Name = "lblPerfectInfo";
			this.lblPerfectInfo.Size = new System.Drawing.Size(256, 96);
			this.lblPerfectInfo.TabIndex = 22;
			this.lblPerfectInfo.Click += new System.EventHandler(this.lblPerfectInfo_Click);
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(8, 464);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(256, 23);
			this.label4.TabIndex = 21;
			this.label4.Text = "3. Run Filter:";
			// 
			// lblToolInfo
			// 
			this.lblToolInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblToolInfo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblToolInfo.Location = new System.Drawing.Point(536, 32);
			this.lblToolInfo.Name = "lblToolInfo";
			this.lblToolInfo.Size = new System.Drawing.Size(256, 256);
			this.lblToolInfo.TabIndex = 27;
			// 
			// chkListTools
			// 
			this.chkListTools.Location = new System.Drawing.Point(280, 408);
			this.chkListTools.Name = "chkListTools";
			this.chkListTools.ScrollAlwaysVisible = true;
			this.chkListTools.Size = new System.Drawing.Size(256, 109);
			this.chkListTools.TabIndex = 29;
			this.chkListTools.SelectedIndexChanged += new System.EventHandler(this.ChkListToolsSelectedIndexChanged);
			this.chkListTools.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ChkListToolsItemCheck);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(256, 23);
			this.label1.TabIndex = 16;
			this.label1.Text = "1. Click to choose surface:";
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(8, 400);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(256, 23);
			this.label2.TabIndex = 17;
			this.label2.Text = "2. Click to choose filter:";
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label3.Location = new System.Drawing.Point(280, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(256, 23);
			this.label3.TabIndex = 18;
			this.label3.Text = "Output:";
			// 
			// cmbFilterSelect
			// 
			this.cmbFilterSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFilterSelect.Location = new System.Drawing.Point(8, 424);
			this.cmbFilterSelect.Name = "cmbFilterSelect";
			this.cmbFilterSelect.Size = new System.Drawing.Size(184, 21);
			this.cmbFilterSelect.TabIndex = 13;
			this.cmbFilterSelect.SelectedIndexChanged += new System.EventHandler(this.cmbFilterSelect_SelectedIndexChanged);
			// 
			// butToolProperties
			// 
			this.butToolProperties.Location = new System.Drawing.Point(280, 520);
			this.butToolProperties.Name = "butToolProperties";
			this.butToolProperties.Size = new System.Drawing.Size(256, 23);
			this.butToolProperties.TabIndex = 31;
			this.butToolProperties.Text = "Selected Tool Properties";
			this.butToolProperties.Click += new System.EventHandler(this.ButToolPropertiesClick);
			// 
			// butExportSDSData
			// 
			this.butExportSDSData.Location = new System.Drawing.Point(408, 296);
			this.butExportSDSData.Name = "butExportSDSData";
			this.butExportSDSData.Size = new System.Drawing.Size(128, 23);
			this.butExportSDSData.TabIndex = 26;
			this.butExportSDSData.Text = "Save data to SDS file";
			this.butExportSDSData.Click += new System.EventHandler(this.ButExportSDSDataClick);
			// 
			// lblToolsInUse
			// 
			this.lblToolsInUse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblToolsInUse.Location = new System.Drawing.Point(280, 384);
			this.lblToolsInUse.Name = "lblToolsInUse";
			this.lblToolsInUse.Size = new System.Drawing.Size(256, 23);
			this.lblToolsInUse.TabIndex = 30;
			this.lblToolsInUse.Text = "Tools in use: (Checked tools are visible)";
			// 
			// progressBar1
			// 
			this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.progressBar1.Location = new System.Drawing.Point(0, 552);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(802, 16);
			this.progressBar1.TabIndex = 19;
			// 
			// butFilterProperties
			// 
			this.butFilterProperties.Location = new System.Drawing.Point(200, 424);
			this.butFilterProperties.Name = "butFilterProperties";
			this.butFilterProperties.Size = new System.Drawing.Size(64, 24);
			this.butFilterProperties.TabIndex = 15;
			this.butFilterProperties.Text = "Properties";
			this.butFilterProperties.Click += new System.EventHandler(this.butFilterProperties_Click);
			// 
			// picOutput
			// 
			this.picOutput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.picOutput.Location = new System.Drawing.Point(280, 32);
			this.picOutput.Name = "picOutput";
			this.picOutput.Size = new System.Drawing.Size(256, 256);
			this.picOutput.TabIndex = 14;
			this.picOutput.TabStop = false;
			this.picOutput.Click += new System.EventHandler(this.PicOutputClick);
			this.picOutput.Paint += new System.Windows.Forms.PaintEventHandler(this.PicOutputPaint);
			this.picOutput.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PicOutputMouseUp);
			this.picOutput.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PicOutputMouseMove);
			this.picOutput.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PicOutputMouseDown);
			// 
			// butStopFilter
			// 
			this.butStopFilter.Enabled = false;
			this.butStopFilter.Location = new System.Drawing.Point(8, 520);
			this.butStopFilter.Name = "butStopFilter";
			this.butStopFilter.Size = new System.Drawing.Size(256, 23);
			this.butStopFilter.TabIndex = 23;
			this.butStopFilter.Text = "Stop Filter";
			this.butStopFilter.Click += new System.EventHandler(this.butStopFilter_Click);
			// 
			// butExportImageShowTools
			// 
			this.butExportImageShowTools.Location = new System.Drawing.Point(280, 352);
			this.butExportImageShowTools.Name = "butExportImageShowTools";
			this.butExportImageShowTools.Size = new System.Drawing.Size(256, 23);
			this.butExportImageShowTools.TabIndex = 28;
			this.butExportImageShowTools.Text = "Save false-colour image (Show tools)";
			this.butExportImageShowTools.Click += new System.EventHandler(this.ButExportImageClick);
			// 
			// butExportImageHideTools
			// 
			this.butExportImageHideTools.Location = new System.Drawing.Point(280, 328);
			this.butExportImageHideTools.Name = "butExportImageHideTools";
			this.butExportImageHideTools.Size = new System.Drawing.Size(256, 23);
			this.butExportImageHideTools.TabIndex = 25;
			this.butExportImageHideTools.Text = "Save false-colour image (Hide Tools)";
			this.butExportImageHideTools.Click += new System.EventHandler(this.ButExportImageClick);
			// 
			// butShowOpenGL
			// 
			this.butShowOpenGL.Location = new System.Drawing.Point(280, 296);
			this.butShowOpenGL.Name = "butShowOpenGL";
			this.butShowOpenGL.Size = new System.Drawing.Size(128, 23);
			this.butShowOpenGL.TabIndex = 24;
			this.butShowOpenGL.Text = "View in 3D";
			this.butShowOpenGL.Click += new System.EventHandler(this.ButShowOpenGLClick);
			// 
			// butRunFilter
			// 
			this.butRunFilter.Location = new System.Drawing.Point(8, 488);
			this.butRunFilter.Name = "butRunFilter";
			this.butRunFilter.Size = new System.Drawing.Size(256, 23);
			this.butRunFilter.TabIndex = 20;
			this.butRunFilter.Text = "Run Filter";
			this.butRunFilter.Click += new System.EventHandler(this.butRunFilter_Click);
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(802, 568);
			this.Controls.Add(this.butToolProperties);
			this.Controls.Add(this.lblToolsInUse);
			this.Controls.Add(this.chkListTools);
			this.Controls.Add(this.butExportImageShowTools);
			this.Controls.Add(this.lblToolInfo);
			this.Controls.Add(this.butExportSDSData);
			this.Controls.Add(this.butExportImageHideTools);
			this.Controls.Add(this.butShowOpenGL);
			this.Controls.Add(this.butStopFilter);
			this.Controls.Add(this.lblPerfectInfo);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.butRunFilter);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.butFilterProperties);
			this.Controls.Add(this.picOutput);
			this.Controls.Add(this.cmbFilterSelect);
			this.Controls.Add(this.picPerfect);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "AFM Visualizer";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.ResumeLayout(false);
		}
	
		#endregion Constructors and Designer generated code
		
		#region Main - Program entry point
		
		/// <summary>
		/// Program entry point.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Runs the message loop on this STA thread, which Windows Forms dialogs and controls
			// require.
			Application.Run(new frmMain());
		}
		#endregion Main - Program entry point

		#region Event Handlers

		private void frmMain_Load(object sender, System.EventArgs e)
		// Occurs when the form is initially loaded.
		{
			filterManager.fillComboBox(this.cmbFilterSelect);
			// Index 0 assumes the manager added at least one filter; the change also raises
			// cmbFilterSelect_SelectedIndexChanged.
			cmbFilterSelect.SelectedIndex = 0;
			filter = filterManager.getFilter(cmbFilterSelect.SelectedIndex);

			toolManager.fillCheckList(this.chkListTools);
			// This raises ChkListToolsSelectedIndexChanged, which reads the check state; the next
			// lines then force the tool off until it is checked.
			chkListTools.SelectedIndex = 0;
			curTool = toolManager.getTool(chkListTools.SelectedIndex);
			curToolEnabled = false;
			
			// Paint draws nothing while outputSurface is null.
			picOutput.Invalidate();
		}
		
		private void picPerfect_Click(object sender, System.EventArgs e)
		// Occurs when picPerfect is clicked
		// Loads a surface and displays it, overriding any existing one
		{
			// The old input is replaced before the dialog opens, so a cancelled dialog leaves no
			// input and Run refuses until a load succeeds.
			perfect = new Surface();
			if (perfect.loadFromFileOpenDialog())
			{
				lblPerfectInfo.Text = perfect.getInfo();
				perfect.updatePicBox(picPerfect);
			}
			else
			{
				perfect = null;
			}
		
			// The displayed output belonged to the previous input, so it is cleared, and the
			// current tool no longer measures it.
			picOutput.Image = null;
			outputSurface = null;
			// The tool is given null, matching the cleared output.
			curTool.setSurface(outputSurface);
		}

		private void butRunFilter_Click(object sender, System.EventArgs e)
		// Occurs when the Run button is clicked
		// Runs the given filter on the given surface and displays the output
		// in the OutputPictureBox
		{
			// Check we've got a valid surface and filter
			if (perfect == null)
			{
				MessageBox.Show("Cannot run. Please choose a surface.");
				return;
			}
			if (filter == null)
			{
				MessageBox.Show("Cannot run. Please choose a filter.");
				return;
			}
			if (!filter.canRun())
			{
				MessageBox.Show("Cannot run. " + filter.getWhyCannotRun());
				return;
			}

			// A stopped run is only paused. It is ended here, so that it never goes on beside the
			// new run on the same filter.
			if (filterThread != null && (filterThread.ThreadState & ThreadState.Suspended) != 0)
			{
				filterThread.Resume();
				filterThread.Abort();
			}

			// Start our thread. The thread handles running the filter etc.
			// We do this as a thread to allow the user to click 'Stop'.
			filterThread = new Thread(new ThreadStart(this.runFilterThread));
			// A background thread does not keep the process alive if the form closes mid-run.
			filterThread.IsBackground = true;
			filterThread.Start();
		}
		
		private void runFilterThread()
		// Thread to run the filter.
		// The controls and the output belong to the form's thread, so this thread changes them
		// through Invoke.
		{
			// Invoke blocks until the form's thread has run the delegate, so the controls are
			// switched before filtering starts.
			this.Invoke((MethodInvoker)delegate {
				// Disable/enable relevant controls
				butRunFilter.Enabled = false;
				butStopFilter.Enabled = true;

				// Close 3D OpenGL Surface view if it's open
				if (formOpenGL != null)
					formOpenGL.Close();
				formOpenGL = null;
				picOutput.Image = null;
			});

			// Apply the filter.
			this.Invoke((MethodInvoker)delegate { progressBar1.Value = 0; });
			// The filter is given the progress bar before apply; apply itself runs on this thread,
			// keeping the form responsive so Stop can be clicked.
			filter.progressBar = progressBar1;
			Surface newSurface = filter.apply(perfect);

			this.Invoke((MethodInvoker)delegate {
				// Output on screen.
				newSurface.updatePicBox(picOutput);
				// outputSurface is only assigned on the form's thread, so the paint and mouse
				// handlers never see it change partway through.
				outputSurface = newSurface;
				// The current tool measures the new output.
				curTool.setSurface(outputSurface);

				// Reset progress bar
				progressBar1.Value = 0;
				// Value and Maximum are reset the same way as in butStopFilter_Click.
				progressBar1.Maximum = 100;
			
				// Disable/enable relevant controls
				butStopFilter.Enabled = false;
				butRunFilter.Enabled = true;
			});
		}

		private void butFilterProperties_Click(object sender, System.EventArgs e)
		// Occurs when Filter's properties button is clicked.
		{
			filter.showProperties();
		}

		private void cmbFilterSelect_SelectedIndexChanged(object sender, System.EventArgs e)
		// Occurs when the combo box selection is changed.
		{
			this.filter = filterManager.getFilter(cmbFilterSelect.SelectedIndex);
		}
		
		private void lblPerfectInfo_Click(object sender, System.EventArgs e)
		{
			// Clicking the info label also loads a surface.
			this.picPerfect_Click(sender,e);
		}
		
		/// <summary>
		/// The run is not ended here; the suspended thread is resumed and aborted when Run is next
		/// clicked, and the output stays cleared.
		/// </summary>
		private void butStopFilter_Click(object sender, System.EventArgs e)
		{
			// Pause the thread.
			filterThread.Suspend();

			// Reset progress bar
			progressBar1.Value = 0;
			progressBar1.Maximum = 100;
			
			// Disable/enable relevant controls
			butStopFilter.Enabled = false;
			butRunFilter.Enabled = true;
		}
		
		void ButShowOpenGLClick(object sender, System.EventArgs e)
		{
			// Any open 3D window is closed first, so this form keeps at most one open.
			if (formOpenGL != null)
				formOpenGL.Close();
			formOpenGL = null;
			
			if (this.outputSurface == null)
			{
				MessageBox.Show("Sorry, there is no surface to view. Please generate one by choosing an input surface and a filter, and clicking 'Run Filter'.");
				return;
			}
			if (!outputSurface.has3DData())
			{
				MessageBox.Show("Sorry, there is 3D data to view. Only some filters generate 3D data, the others output a flat image only. Please try another filter.");
				return;
			}

			formOpenGL = new FormOpenGL();
			formOpenGL.set3DSurface(this.outputSurface);
			// The 3D window shares the same tool manager as this form.
			formOpenGL.setToolManager(this.toolManager);
			formOpenGL.Show();
		}
		
		private void PicOutputMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The same pattern holds for each mouse handler: forward to the tool only when it is
			// enabled, refresh or clear its info, then repaint so the overlays follow.
			if (curToolEnabled) {
				curTool.mouseDown(sender,e);
				lblToolInfo.Text = curTool.getInfo();
			} else {
				lblToolInfo.Text = "";
			}
			picOutput.Invalidate();
		}
		
		private void PicOutputMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (curToolEnabled) {
				curTool.mouseUp(sender,e);
				lblToolInfo.Text = curTool.getInfo();
			} else {
				lblToolInfo.Text = "";
			}
			picOutput.Invalidate();
		}
		
		private void PicOutputMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (curToolEnabled) {
				curTool.mouseMove(sender,e);
				lblToolInfo.Text = curTool.getInfo();
			} else {
				lblToolInfo.Text = "";
			}
			picOutput.Invalidate();
		}
		
		private void PicOutputPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (outputSurface != null) {
				// The image is rebuilt from the surface bitmap on every paint, so tool graphics
				// never pile up from one repaint to the next. It is drawn rather than set as
				// picOutput.Image, which would invalidate the picture and repaint it endlessly.
				Image image = outputSurface.getBitmap();
				// Tools are applied in list order, each applyGraphic receiving the image the
				// previous one returned.
				for (int i=0; i<chkListTools.Items.Count; i++) {
					if (chkListTools.GetItemCheckState(i) == CheckState.Checked) {
						image = toolManager.getTool(i).applyGraphic(image);
					}
				}
				e.Graphics.DrawImage(image, 0, 0);
			}
		}
		
		void ButExportImageClick(object sender, System.EventArgs e)
		{
			// picOutput.Image is set only when a run finishes, so this also refuses while a run is
			// in progress.
			if (picOutput.Image == null)
			{
				MessageBox.Show("Sorry, there is no image to save. Please generate one by choosing an input surface and a filter, and clicking 'Run Filter'.");
				return;
			}
			
			SaveFileDialog saveFile1 = new SaveFileDialog();
			saveFile1.Filter =
				"BMP - Windows Bitmap (*.bmp)|*.bmp|" +
				"EMF - Enhanced Windows metafile (*.emf)|*.emf|" +
				"EXIF - Exchangeable Image File (*.exif)|*.exif|" +
				"GIF - Graphics Interchange Format (*.gif)|*.gif|" +
				"JPEG - Joint Photographic Experts Group (*.jpg)|*.jpg|" +
				"PNG - W3C Portable Network Graphics (*.png)|*.png|" +
				"TIFF - Tag Image File Format (*.tif)|*.tif|" +
				"WMF - Windows Metafile (*.wmf)|*.wmf|All files (*.*)|*.*";
			saveFile1.FilterIndex = 1 ;
			saveFile1.RestoreDirectory = false;
			saveFile1.DefaultExt = "bmp";
			
			if(saveFile1.ShowDialog() == DialogResult.OK)
			{
				// Both export buttons share this handler; the sender decides whether tool overlays
				// are included.
				// The type chosen in the dialog, in the order of its filter; "All files" writes PNG.
				ImageFormat[] formats = { ImageFormat.Bmp, ImageFormat.Emf, ImageFormat.Exif, ImageFormat.Gif,
					ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Tiff, ImageFormat.Wmf, ImageFormat.Png };
				// FilterIndex is 1-based: PNG is entry 6 and gives formats[5], Png; "All files" is
				// entry 9 and gives formats[8], also Png.
				ImageFormat format = formats[saveFile1.FilterIndex - 1];
				if (sender.Equals(butExportImageHideTools))
				{
					// Hide tools saves the plain surface bitmap, with no overlays.
					outputSurface.getBitmap().Save(saveFile1.FileName, format);
				}
				else
				{
					// Show tools copies the displayed picture and adds the checked tools' graphics
					// in list order, as the paint handler does.
					Image saveImage = new Bitmap(picOutput.Image);
					for (int i=0; i<chkListTools.Items.Count; i++) {
						if (chkListTools.GetItemCheckState(i) == CheckState.Checked) {
							saveImage = toolManager.getTool(i).applyGraphic(saveImage);
						}
					}
					saveImage.Save(saveFile1.FileName, format);
				}
			}
		}
		
		void ButExportSDSDataClick(object sender, System.EventArgs e)
		{
			if (outputSurface == null)
			{
				MessageBox.Show("Sorry, there is no surface to view. Please generate one by choosing an input surface and a filter, and clicking 'Run Filter'.");
				return;
			}
			// An image-only filter leaves surfaceArray null.
			if (outputSurface.surfaceArray == null)
			{
				MessageBox.Show("Sorry, there is no SDS data to save. This filter has not generated a data table, as it is an image filter only.");
				return;
			}
			
			SaveFileDialog saveFile1 = new SaveFileDialog();
			saveFile1.Filter =
				"SDS - Data table (*.sds)|*.sds|All files (*.*)|*.*";
			saveFile1.FilterIndex = 1 ;
			saveFile1.RestoreDirectory = false;
			saveFile1.DefaultExt = "sds";
			if(saveFile1.ShowDialog() == DialogResult.OK)
			{
				System.IO.Stream myStream ;
				// If no stream is returned, nothing is written.
				if((myStream = saveFile1.OpenFile()) != null)
				{
					System.IO.StreamWriter writer = new System.IO.StreamWriter(myStream);
					// The outer loop runs over rows (height) and the inner loop over columns
					// (width).
					for (int i=0; i<outputSurface.height(); i++)
					{
						for (int j=0; j<outputSurface.width(); j++)
						{
							// surfaceArray is indexed [column, row]. The file has one text line
							// per row, values separated by spaces with a trailing space, and lines
							// ending in "\n" only. A 3x2 surface gives two lines of three values
							// each.
							// Numbers are written with a decimal point whatever the locale, as
							// the SDS loader reads them.
							writer.Write(outputSurface.surfaceArray[j, i].ToString(System.Globalization.CultureInfo.InvariantCulture));
							writer.Write(" ");
						}
						writer.Write("\n");
					}
					// Closing the writer flushes its buffered text before the stream is closed.
					writer.Close();
					myStream.Close() ;
				}
			}
		}
		
		void PicOutputClick(object sender, System.EventArgs e)
		{
			if (curToolEnabled) {
				curTool.click(sender,e);
				lblToolInfo.Text = curTool.getInfo();
			} else {
				lblToolInfo.Text = "";
			}
			picOutput.Invalidate();
		}
		
		void ChkListToolsSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Selecting a row makes that tool current even when it is unchecked; it only becomes
			// enabled if its box is checked.
			curTool = toolManager.getTool(chkListTools.SelectedIndex);
			// The tool is re-pointed at the current output each time, since the output may have
			// changed since it was last used.
			curTool.setSurface(outputSurface);
			curToolEnabled = chkListTools.GetItemCheckState(chkListTools.SelectedIndex) == CheckState.Checked;
			if (curToolEnabled) {
				lblToolInfo.Text = curTool.getInfo();
			} else {
				lblToolInfo.Text = "";
			}
			picOutput.Invalidate();
		}
		
		void ChkListToolsItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (outputSurface==null) {
				// Forcing NewValue keeps the box from being checked when there is no output to
				// measure.
				e.NewValue = CheckState.Unchecked;
				MessageBox.Show("No image to use tools on. Please generate a new image first.");
				return;
			}
			// Checking or unchecking an item makes that item the current tool, even if a different
			// row is selected.
			curTool = toolManager.getTool(e.Index);
			curTool.setSurface(outputSurface);
			// During ItemCheck the list still holds the old state, so the new state is taken from
			// e.NewValue.
			curToolEnabled = e.NewValue==CheckState.Checked;
			if (curToolEnabled) {
				lblToolInfo.Text = curTool.getInfo();
			} else {
				lblToolInfo.Text = "";
			}
			picOutput.Invalidate();
		}
		
		void ButToolPropertiesClick(object sender, System.EventArgs e)
		{
			curTool.setSurface(outputSurface);
			// The tool gets the current output before its properties dialog opens.
			curTool.showProperties();
			if (curToolEnabled) {
				lblToolInfo.Text = curTool.getInfo();
			} else {
				lblToolInfo.Text = "";
			}
			// Both pictures are repainted after the dialog, so any change to the tool shows at
			// once.
			picOutput.Invalidate();
			picPerfect.Invalidate();
		}
		#endregion Event Handlers
	}
}
