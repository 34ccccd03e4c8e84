/*
 * Shows a 3D surface in a window by handing paints, key presses and rotation angles to a separate
 * view object. The caller supplies the surface and tool manager through the two setters. On load
 * the view angles are reset and a timer repaints about every 10 ms until the form is disposed.
 * Mouse down records the starting angles and pointer position, and later moves set the angles from
 * those values plus the pointer's offset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using WGLAV5;

namespace Nano_Visualizer {
	public class FormOpenGL : System.Windows.Forms.Form {
		
		WGLAV5.SurfaceView view3D = new WGLAV5.SurfaceView ();
		
		private System.Windows.Forms.MainMenu mainMenuOpenGL;
		private System.Windows.Forms.MenuItem mnuAutoRotate;
		private System.Windows.Forms.MenuItem mnuResetView;

		public void set3DSurface (Surface lSurface) {
			view3D.surface = lSurface;
		}
		public void setToolManager (TManager lTManager) {
			view3D.tManager = lTManager;
		}

		/// <summary>
		/// Angles at the start of a drag; each move is measured from these rather than added onto
		/// the last move.
		/// </summary>
		double xRotOnMouseDown = 0;
		double zRotOnMouseDown = 0;

		int xScreenPosOnMouseDown = 0;
		int yScreenPosOnMouseDown = 0;

		bool isMouseDown = false;

	//___________________________________________________________________________
	public FormOpenGL() {
		InitializeComponent();
	}

	//___________________________________________________________________________
	protected override void OnPaintBackground(PaintEventArgs e) {

	}

	//___________________________________________________________________________
	protected override void OnPaint(PaintEventArgs e) {
			// The background is never erased, so the renderer must fill the whole client area,
			// which is all it draws on.
			view3D.OnPaint (this.Handle, ClientSize.Width, ClientSize.Height);
			// The redraw timer started on load schedules the next paint. Invalidating from here
			// instead would keep Mono painting this window alone, never its menu or other windows.
	}

		protected override void OnKeyDown (KeyEventArgs e) {
			view3D.OnKeyDown (e.KeyValue);
		}

	//___________________________________________________________________________
		void InitializeComponent() {
			this.mnuResetView = new System.Windows.Forms.MenuItem();
			this.mnuAutoRotate = new System.Windows.Forms.MenuItem();
			this.mainMenuOpenGL = new System.Windows.Forms.MainMenu();
			// 
			// mnuResetView
			// 
			this.mnuResetView.Index = 1;
			this.mnuResetView.Text = "Reset View";
			this.mnuResetView.Click += new System.EventHandler(this.MnuResetViewClick);
			// 
			// mnuAutoRotate
			// 
			this.mnuAutoRotate.Index = 0;
			this.mnuAutoRotate.Text = "Toggle Auto Rotate";
			this.mnuAutoRotate.Click += new System.EventHandler(this.MnuAutoRotateClick);
			// 
			// mainMenuOpenGL
			// 
			this.mainMenuOpenGL.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
									this.mnuAutoRotate,
									this.mnuResetView});
			// 
			// FormOpenGL
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(600, 446);
			this.Menu = this.mainMenuOpenGL;
			this.Name = "FormOpenGL";
			this.ShowInTaskbar = false;
			this.Text = "3D Surface Viewer";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormOpenGLMouseDown);
			this.Load += new System.EventHandler(this.FormOpenGLLoad);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormOpenGLMouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormOpenGLMouseMove);
		}
		void FormOpenGLMouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			double mouseStiffness = 0.3;
			if (isMouseDown) {
				// Vertical movement tilts about x and horizontal movement spins about z; for
				// example, dragging 100 pixels right adds 0.3 × 100 = 30 to the z angle it had at
				// mouse down.
				view3D.xAxisRot = xRotOnMouseDown + ((e.Y - yScreenPosOnMouseDown) * mouseStiffness);
				view3D.zAxisRot = zRotOnMouseDown + ((e.X - xScreenPosOnMouseDown) * mouseStiffness);
			}
		}
		void FormOpenGLMouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Grabbing the view stops auto rotation so the two don't compete, and only the menu
			// toggle turns it back on.
			view3D.autoRotate = false;
			isMouseDown = true;
			
			xRotOnMouseDown = view3D.xAxisRot;
			zRotOnMouseDown = view3D.zAxisRot;
			xScreenPosOnMouseDown = e.X;
			yScreenPosOnMouseDown = e.Y;
		}
		void FormOpenGLMouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			isMouseDown = false;
		}
		void FormOpenGLLoad(object sender, System.EventArgs e) {
			MnuResetViewClick(sender, e);
			// A continuous redraw loop capped near 100 frames per second.
			System.Windows.Forms.Timer redraw = new System.Windows.Forms.Timer();
			redraw.Interval = 10;
			// The timer is a local, so the tick checks for disposal itself and stops the loop once
			// the form is gone.
			redraw.Tick += delegate { if (IsDisposed) redraw.Dispose(); else Invalidate(false); };
			redraw.Start();
		}
		void MenuItem1Click(object sender, System.EventArgs e)
		{

		}
		void MnuAutoRotateClick(object sender, System.EventArgs e)
		{
			view3D.autoRotate = !view3D.autoRotate;
		}
		void MnuResetViewClick(object sender, System.EventArgs e)
		{
			view3D.xAxisRot = -50;
			view3D.yAxisRot = 0;
			view3D.zAxisRot = 45;
		}
	}
}
