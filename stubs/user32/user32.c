/* Stand-in for Windows' user32.dll under Mono: the three calls the UI parts make, and no more.
   Windows does the real work; here InvalidateRect and ShowScrollBar report success and
   SendMessage answers 0. Built into libuser32.so, which Mono finds on LD_LIBRARY_PATH. */
int InvalidateRect(void *window, void *rect, int erase) { return 1; }
int ShowScrollBar(void *window, int bar, int show) { return 1; }
void *SendMessage(void *window, int message, void *wparam, void *lparam) { return 0; }
