public static class LogPaintFix
{
    /// <summary>
    /// A zero rect pointer invalidates the whole client area.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "InvalidateRect")]
    private static extern bool InvalidateRect(System.IntPtr handle, System.IntPtr rect, bool erase);

    /// <summary>
    /// Acts only on WM_PAINT; IsHandleCreated is checked first so reading Handle never creates a
    /// window.
    /// </summary>
    public static void Prepare(System.Windows.Forms.Control control,
                               ref System.Windows.Forms.Message message)
    {
        // WM_PAINT = 0x000F
        if (message.Msg != 0x000F || !control.IsHandleCreated) return;

        // Invalidate the whole client area, not only the dirty region.
        InvalidateRect(control.Handle, System.IntPtr.Zero, false);
    }
}
