/*
 * Hides both scroll bars of a control whose handle exists, whenever it handles a paint,
 * window-position-changed, horizontal-scroll or vertical-scroll message.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public static class QcomScrollbarFix {
    /// <summary>
    /// Per-thread flag that makes nested calls made during ShowScrollBar return early.
    /// </summary>
    [ThreadStatic]
    static bool hiding;
    [DllImport("user32.dll")]
    static extern bool ShowScrollBar(IntPtr hwnd, int bar, bool show);

    public static void Update(Control control, ref Message message) {
        bool shouldHide = !hiding && control.IsHandleCreated && (message.Msg == 15 || message.Msg == 71 || message.Msg == 276 || message.Msg == 277);
        if (!shouldHide) return;
        try {
            hiding = true;
            // Bar code 3 selects both bars (SB_BOTH).
            ShowScrollBar(control.Handle, 3, false);
        }
        finally {
            hiding = false;
        }
    }
}
