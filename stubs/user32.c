/* Stand-in for the Win32 user32 calls that WGLAV5.USER makes, for Mono on Linux.
 * The build compiles it into libuser32.so beside the exe. */
#include <stdio.h>

/* A window is its own device context here: the GL stand-ins draw on the X window itself. */
void *GetDC(void *hwnd) { return hwnd; }

int MessageBox(void *hwnd, const char *text, const char *caption, unsigned int type)
{
	fprintf(stderr, "%s: %s\n", caption, text);
	return 1;
}
