/*
 * Draws a surface in 3D through OpenGL, creating the rendering context on the first paint rather
 * than up front. If setup fails, one message box is shown and every later paint returns at once.
 * Each paint sets the view from the three angles, draws the surface's triangles, then each tool's
 * mark, then swaps buffers. Keys and autoRotate only change the angles, so nothing moves until the
 * caller paints again.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Nano_Visualizer;

namespace WGLAV5 {

	/// <summary>
	/// Draws a surface's 3D data with OpenGL on a window, turned by three angles in degrees, with
	/// each tool's mark over it.
	/// </summary>
	public class SurfaceView {
		public Surface surface;
		public TManager tManager;

		// FormOpenGL starts them at its Reset View.
		public double xAxisRot;
		public double yAxisRot;
		public double zAxisRot;
		public bool autoRotate = false;

		private IntPtr hDC = IntPtr.Zero;
		private IntPtr hRC = IntPtr.Zero;
		/// <summary>
		/// Set by glError; nothing in this class clears it, so after one failed setup no further
		/// paint tries OpenGL.
		/// </summary>
		private bool glFailed = false;

		/// <summary>
		/// Makes an OpenGL rendering context for the window and makes it current.
		/// </summary>
		private bool initGL(IntPtr hwnd) {
			hDC = USER.GetDC(hwnd);
			GDI.PIXELFORMATDESCRIPTOR pfd = new GDI.PIXELFORMATDESCRIPTOR();
			pfd.dwFlags = GDI.PFD_DRAW_TO_WINDOW | GDI.PFD_SUPPORT_OPENGL | GDI.PFD_DOUBLEBUFFER;
			pfd.iPixelType = GDI.PFD_TYPE_RGBA;
			pfd.cColorBits = 24;
			pfd.cDepthBits = 16;
			int pixelFormat = GDI.ChoosePixelFormat(hDC, ref pfd);
			// A zero from ChoosePixelFormat means no usable format, and the short-circuit keeps
			// SetPixelFormat from being called with it.
			if (pixelFormat == 0 || !GDI.SetPixelFormat(hDC, pixelFormat, ref pfd))
				return glError(hwnd, "Cannot set a pixel format for OpenGL.");
			hRC = WGL.wglCreateContext(hDC);
			if (hRC == IntPtr.Zero)
				return glError(hwnd, "Cannot create an OpenGL rendering context.");
			if (!WGL.wglMakeCurrent(hDC, hRC))
				return glError(hwnd, "Cannot activate the OpenGL rendering context.");
			return true;
		}

		private bool glError(IntPtr hwnd, string text) {
			USER.MessageBox(hwnd, text + " Error " + USER.GetLastError(), "3D Surface Viewer", USER.MB_OK);
			glFailed = true;
			return false;
		}

		public void OnPaint(IntPtr hwnd, int width, int height) {
			// glFailed is checked before hRC so a failed setup is not retried, and its message box
			// not repeated, on every paint.
			if (glFailed || (hRC == IntPtr.Zero && !initGL(hwnd)))
				return;
			if (autoRotate)
				zAxisRot += 1;

			GL.glViewport(0, 0, width, height);
			GL.glMatrixMode(GL.GL_PROJECTION);
			GL.glLoadIdentity();
			// A 45 degree field of view.
			double top = 0.1 * Math.Tan(Math.PI / 8);
			// Example: top = 0.1 × tan 22.5° ≈ 0.0414; at 800 × 600, right ≈ 0.0552. Math.Max
			// stops a zero height from dividing by zero.
			double right = top * width / Math.Max(height, 1);
			GL.glFrustum(-right, right, -top, top, 0.1, 100);
			GL.glMatrixMode(GL.GL_MODELVIEW);
			GL.glLoadIdentity();
			GL.glTranslated(0, 0, -4);
			// On the matrix stack the last rotation acts first, so vertices turn about z, then y,
			// then x.
			GL.glRotated(xAxisRot, 1, 0, 0);
			GL.glRotated(yAxisRot, 0, 1, 0);
			GL.glRotated(zAxisRot, 0, 0, 1);

			GL.glClearColor(0, 0, 0, 1);
			GL.glClear(GL.GL_COLOR_BUFFER_BIT | GL.GL_DEPTH_BUFFER_BIT);
			GL.glEnable(GL.GL_DEPTH_TEST);

			if (surface != null && surface.has3DData()) {
				// The arrays stay pinned until glDrawElements has read them.
				GCHandle vertices = GCHandle.Alloc(surface.dVertexFlat, GCHandleType.Pinned);
				GCHandle normals = GCHandle.Alloc(surface.dNormalFlat, GCHandleType.Pinned);
				GCHandle colors = GCHandle.Alloc(surface.dVertexColorFlat, GCHandleType.Pinned);
				GL.glEnableClientState(GL.GL_VERTEX_ARRAY);
				GL.glEnableClientState(GL.GL_NORMAL_ARRAY);
				GL.glEnableClientState(GL.GL_COLOR_ARRAY);
				GL.glVertexPointer(3, GL.GL_DOUBLE, 0, vertices.AddrOfPinnedObject());
				GL.glNormalPointer(GL.GL_DOUBLE, 0, normals.AddrOfPinnedObject());
				GL.glColorPointer(4, GL.GL_DOUBLE, 0, colors.AddrOfPinnedObject());
				// The count is of indices, three per triangle.
				GL.glDrawElements(GL.GL_TRIANGLES, surface.iFaceIndexFlat.Length, GL.GL_UNSIGNED_INT, surface.iFaceIndexFlat);
				vertices.Free();
				normals.Free();
				colors.Free();

				// Tool marks are drawn over the surface, never hidden by it.
				GL.glDisable(GL.GL_DEPTH_TEST);
				// With no tManager the loop ends at once and no marks are drawn.
				for (int i = 0; tManager != null && i < tManager.getToolCount(); i++)
					tManager.getTool(i).applyGraphic3D(surface);
			}

			GDI.SwapBuffers(hDC);
		}

		public void OnKeyDown(int keyValue) {
			switch (keyValue) {
				// Any other key leaves the angles unchanged.
				case (int)Keys.Left: zAxisRot -= 5; break;
				case (int)Keys.Up: xAxisRot -= 5; break;
				case (int)Keys.Right: zAxisRot += 5; break;
				case (int)Keys.Down: xAxisRot += 5; break;
			}
		}
	}
}
