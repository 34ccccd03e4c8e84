using System.Runtime.InteropServices;

 namespace WGLAV5 {

	/// <summary>
	/// Win32 functions called directly from user32, and the last error they leave; the security
	/// attribute skips the per-call permission check.
	/// </summary>
	public class USER  {
		 
		//***********************************************************************
		[DllImport ("user32", SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute()]
		public static extern int MessageBox 			(System.IntPtr IntPtr_HWND, 
													string text, 
													string caption, 
													uint type);
		/// <summary>
		/// Type flag that shows only an OK button.
		/// </summary>
		public const uint MB_OK                 = 0x00;
		//***********************************************************************
		[DllImport ("user32", SetLastError = true)]
		[System.Security.SuppressUnmanagedCodeSecurityAttribute()]
		public static extern System.IntPtr GetDC 			(System.IntPtr IntPtr_HWND);
		//***********************************************************************
		/// <summary>
		/// The error that the last call above with SetLastError left, as the runtime saved it;
		/// a call of its own to kernel32 would read it after the runtime may have changed it.
		/// </summary>
		public static uint GetLastError  () {
			return (uint)Marshal.GetLastWin32Error();
		}
	}  // USER
} // WGLAV5
