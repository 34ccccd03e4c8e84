// Stand-in for the WGLAV5 gdi32 binding (pixel formats and SwapBuffers on Windows): only the
// calls that WGLAV5.SurfaceView makes, handed on to Mesa's GLX on the X window that Mono gives
// as Control.Handle (which the user32 stand-in's GetDC returns as the device context). An X
// window keeps the visual it was made with, so the pixel format is that visual's id.
using System;
using System.Runtime.InteropServices;

namespace WGLAV5 {
	public class GDI {
		public const uint PFD_DOUBLEBUFFER = 0x01;
		public const uint PFD_DRAW_TO_WINDOW = 0x04;
		public const uint PFD_SUPPORT_OPENGL = 0x20;
		public const byte PFD_TYPE_RGBA = 0;

		[StructLayout(LayoutKind.Sequential)]
		public struct PIXELFORMATDESCRIPTOR {
			public uint dwFlags;
			public byte iPixelType;
			public byte cColorBits;
			public byte cDepthBits;
		}

		const int GLX_USE_GL = 1, GLX_RGBA = 4, GLX_DOUBLEBUFFER = 5, GLX_DEPTH_SIZE = 12;

		[DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")] static extern int XGetWindowAttributes(IntPtr display, IntPtr window, byte[] attributes);
		[DllImport("libX11.so.6")] static extern IntPtr XVisualIDFromVisual(IntPtr visual);
		[DllImport("libX11.so.6")] static extern IntPtr XGetVisualInfo(IntPtr display, long mask, byte[] template, out int count);
		[DllImport("libGL.so.1")] static extern int glXGetConfig(IntPtr display, IntPtr visualInfo, int attribute, out int value);
		[DllImport("libGL.so.1")] static extern void glXSwapBuffers(IntPtr display, IntPtr drawable);

		static IntPtr display = IntPtr.Zero;

		internal static IntPtr Display() {
			if (display == IntPtr.Zero)
				display = XOpenDisplay(IntPtr.Zero);
			return display;
		}

		/// <summary>The XVisualInfo of the window's own visual, or zero.</summary>
		internal static IntPtr VisualInfo(IntPtr hdc) {
			byte[] attributes = new byte[256];
			if (Display() == IntPtr.Zero || XGetWindowAttributes(display, hdc, attributes) == 0)
				return IntPtr.Zero;
			// XWindowAttributes: six ints (x, y, width, height, border_width, depth), then Visual*.
			IntPtr visualId = XVisualIDFromVisual(new IntPtr(BitConverter.ToInt64(attributes, 24)));
			// XVisualInfo template: Visual*, then the VisualID that VisualIDMask (1) matches.
			byte[] template = new byte[64];
			BitConverter.GetBytes(visualId.ToInt64()).CopyTo(template, 8);
			int count;
			return XGetVisualInfo(display, 1, template, out count);
		}

		static int Config(IntPtr visualInfo, int attribute) {
			int value;
			return glXGetConfig(display, visualInfo, attribute, out value) == 0 ? value : 0;
		}

		/// <summary>The window's visual id if it can draw what pfd asks for, else 0.</summary>
		public static int ChoosePixelFormat(IntPtr hdc, ref PIXELFORMATDESCRIPTOR pfd) {
			IntPtr vi = VisualInfo(hdc);
			if (vi == IntPtr.Zero || Config(vi, GLX_USE_GL) == 0 || Config(vi, GLX_RGBA) == 0)
				return 0;
			if ((pfd.dwFlags & PFD_DOUBLEBUFFER) != 0 && Config(vi, GLX_DOUBLEBUFFER) == 0)
				return 0;
			if (Config(vi, GLX_DEPTH_SIZE) < pfd.cDepthBits)
				return 0;
			return (int)Marshal.ReadInt64(vi, 8);
		}

		/// <summary>X cannot change a window's visual, so only the window's own one is accepted.</summary>
		public static bool SetPixelFormat(IntPtr hdc, int format, ref PIXELFORMATDESCRIPTOR pfd) {
			IntPtr vi = VisualInfo(hdc);
			return vi != IntPtr.Zero && Marshal.ReadInt64(vi, 8) == format;
		}

		public static bool SwapBuffers(IntPtr hdc) {
			glXSwapBuffers(display, hdc);
			return true;
		}
	}
}
