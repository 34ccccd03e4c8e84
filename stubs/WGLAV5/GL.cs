// Stand-in for the WGLAV5 OpenGL binding (opengl32 on Windows): only the calls that
// WGLAV5.SurfaceView and the tools make, handed on to Mesa's libGL.so.1.
using System;
using System.Runtime.InteropServices;

namespace WGLAV5 {
	public class GL {
		public const uint GL_COLOR_BUFFER_BIT = 0x4000;
		public const uint GL_DEPTH_BUFFER_BIT = 0x0100;
		public const uint GL_DEPTH_TEST = 0x0B71;
		public const uint GL_PROJECTION = 0x1701;
		public const uint GL_MODELVIEW = 0x1700;
		public const uint GL_TRIANGLES = 0x0004;
		public const uint GL_LINES = 0x0001;
		public const uint GL_DOUBLE = 0x140A;
		public const uint GL_UNSIGNED_INT = 0x1405;
		public const uint GL_VERTEX_ARRAY = 0x8074;
		public const uint GL_NORMAL_ARRAY = 0x8075;
		public const uint GL_COLOR_ARRAY = 0x8076;

		const string lib = "libGL.so.1";
		[DllImport(lib)] public static extern void glViewport(int x, int y, int width, int height);
		[DllImport(lib)] public static extern void glMatrixMode(uint mode);
		[DllImport(lib)] public static extern void glLoadIdentity();
		[DllImport(lib)] public static extern void glFrustum(double left, double right, double bottom, double top, double zNear, double zFar);
		[DllImport(lib)] public static extern void glTranslated(double x, double y, double z);
		[DllImport(lib)] public static extern void glRotated(double angle, double x, double y, double z);
		[DllImport(lib)] public static extern void glClearColor(float red, float green, float blue, float alpha);
		[DllImport(lib)] public static extern void glClear(uint mask);
		[DllImport(lib)] public static extern void glEnable(uint cap);
		[DllImport(lib)] public static extern void glDisable(uint cap);
		[DllImport(lib)] public static extern void glEnableClientState(uint array);
		[DllImport(lib)] public static extern void glVertexPointer(int size, uint type, int stride, IntPtr pointer);
		[DllImport(lib)] public static extern void glNormalPointer(uint type, int stride, IntPtr pointer);
		[DllImport(lib)] public static extern void glColorPointer(int size, uint type, int stride, IntPtr pointer);
		[DllImport(lib)] public static extern void glDrawElements(uint mode, int count, uint type, int[] indices);
		[DllImport(lib)] public static extern void glBegin(uint mode);
		[DllImport(lib)] public static extern void glEnd();
		[DllImport(lib)] public static extern void glVertex3d(double x, double y, double z);
		[DllImport(lib)] public static extern void glColor3d(double red, double green, double blue);
		[DllImport(lib)] public static extern void glLineWidth(float width);
	}
}
