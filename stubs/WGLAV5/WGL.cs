// Stand-in for the WGLAV5 wgl binding (rendering contexts in opengl32 on Windows): only the
// calls that WGLAV5.SurfaceView makes, handed on to Mesa's GLX (see GDI.cs).
using System;
using System.Runtime.InteropServices;

namespace WGLAV5 {
	public class WGL {
		[DllImport("libGL.so.1")] static extern IntPtr glXCreateContext(IntPtr display, IntPtr visualInfo, IntPtr shareList, bool direct);
		[DllImport("libGL.so.1")] static extern bool glXMakeCurrent(IntPtr display, IntPtr drawable, IntPtr context);

		public static IntPtr wglCreateContext(IntPtr hdc) {
			IntPtr vi = GDI.VisualInfo(hdc);
			return vi == IntPtr.Zero ? IntPtr.Zero : glXCreateContext(GDI.Display(), vi, IntPtr.Zero, true);
		}

		public static bool wglMakeCurrent(IntPtr hdc, IntPtr hglrc) {
			return glXMakeCurrent(GDI.Display(), hdc, hglrc);
		}
	}
}
