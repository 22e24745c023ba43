/*
 * Makes WinForms controls look as if they sit directly on their form's background image. A TextBox
 * gets this through EditorWave, which subclasses the parent frame's window and answers the edit's
 * color messages with a pattern brush cut from the background. A RichTextBox is instead drawn into
 * a bitmap by Render, which lays down the background first and then redraws the visible text run
 * by run, using a formatted copy of the box kept in a per-box Cache. DrawAligned is the shared
 * step that shifts the form background so it lines up under a control, and the Wave* fill helpers
 * reuse it clipped to a shape. The rest draws fixed-color decorations: a list divider, checkbox
 * images in a lazily built static ImageList, and rounded outlines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public static class GalaxyWaveRenderer
{
    /// <summary>
    /// Built once by PartitionImages and then shared by every caller; it is never rebuilt.
    /// </summary>
    static System.Windows.Forms.ImageList partitionImages;

    [DllImport("gdi32.dll")] static extern IntPtr CreatePatternBrush(IntPtr bitmap);
    [DllImport("gdi32.dll")] static extern bool SetBrushOrgEx(IntPtr dc, int x, int y, IntPtr oldPoint);
    [DllImport("user32.dll")] static extern IntPtr SendMessage(IntPtr h, int message, IntPtr w, IntPtr l);
    [DllImport("gdi32.dll")] static extern IntPtr SelectObject(IntPtr dc, IntPtr obj);
    [DllImport("gdi32.dll")] static extern bool DeleteObject(IntPtr obj);
    [DllImport("gdi32.dll")] static extern int SetBkMode(IntPtr dc, int mode);
    [DllImport("gdi32.dll")] static extern uint SetTextColor(IntPtr dc, uint color);
    [DllImport("gdi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
    static extern bool ExtTextOutW(IntPtr dc, int x, int y, uint options, IntPtr rect,
        string text, uint length, int[] advances);
    [DllImport("gdi32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
    static extern bool GetTextExtentExPointW(IntPtr dc, string text, int length,
        int maxExtent, IntPtr fit, int[] extents, out NativeSize size);
    /// <summary>
    /// Matches the Win32 SIZE layout that GetTextExtentExPointW fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct NativeSize { public int Width, Height; }

    // Paints the form's background image behind a TextBox by answering its
    // WM_CTLCOLOR messages on the parent frame with a pattern brush.
    static readonly ConditionalWeakTable<Control, EditorWave> EditorWaves =
        new ConditionalWeakTable<Control, EditorWave>();
    /// <summary>
    /// The editor's text color is set first. GetValue then creates at most one EditorWave per
    /// frame, so a second call for the same frame with another TextBox only recolors the new box
    /// and leaves the first editor attached.
    /// </summary>
    public static void AttachEditorWave(Control frame, TextBox editor)
    {
        editor.ForeColor = System.Drawing.Color.FromArgb(0xFF, 0xD3, 0x7D);
        EditorWaves.GetValue(frame, owner => new EditorWave(owner, editor));
    }
    /// <summary>
    /// Subclasses the frame's window handle rather than the editor's, because an edit control asks
    /// its parent for its colors. The int fields record the editor size, its offset inside the form
    /// and the form's client size that the current brush was built for.
    /// </summary>
    sealed class EditorWave : NativeWindow, IDisposable
    {
        Control frame;
        TextBox editor;
        IntPtr brush;
        int width, height, originX, originY, formWidth, formHeight;
        /// <summary>
        /// Hooks the handle events so the subclass follows the frame across handle re-creation. It
        /// attaches at once if the frame already has a handle.
        /// </summary>
        public EditorWave(Control frame, TextBox editor)
        {
            this.frame = frame;
            this.editor = editor;
            editor.ForeColorChanged += RestoreEditorGold;
            frame.HandleCreated += HandleCreated;
            frame.HandleDestroyed += HandleDestroyed;
            frame.Disposed += OnDisposed;
            if (frame.IsHandleCreated) AssignHandle(frame.Handle);
        }
        void HandleCreated(object sender, EventArgs e) { AssignHandle(frame.Handle); }
        /// <summary>
        /// The brush is dropped here too, so the first color message after re-creation builds a
        /// fresh one.
        /// </summary>
        void HandleDestroyed(object sender, EventArgs e) { ReleaseHandle(); ReleaseBrush(); }
        void OnDisposed(object sender, EventArgs e) { Dispose(); }
        void ReleaseBrush()
        {
            if (brush != IntPtr.Zero) { DeleteObject(brush); brush = IntPtr.Zero; }
        }
        /// <summary>
        /// Puts the fixed color back whenever anything changes the editor's ForeColor. The
        /// comparison keeps the assignment from re-raising this event without end.
        /// </summary>
        void RestoreEditorGold(object sender, EventArgs e)
        {
            System.Drawing.Color gold = System.Drawing.Color.FromArgb(0xFF, 0xD3, 0x7D);
            if (editor.ForeColor.ToArgb() != gold.ToArgb()) editor.ForeColor = gold;
        }
        /// <summary>
        /// Runs when the frame is disposed; it unhooks the editor's event, frees the brush and
        /// detaches from the window handle.
        /// </summary>
        public void Dispose()
        {
            editor.ForeColorChanged -= RestoreEditorGold;
            ReleaseBrush();
            if (Handle != IntPtr.Zero) ReleaseHandle();
        }
        protected override void WndProc(ref Message message)
        {
            // 0x0133 and 0x0138 are WM_CTLCOLOREDIT and WM_CTLCOLORSTATIC. LParam is the child
            // window that is asking, so only the attached editor is handled, and every other
            // message falls through to the default handling.
            if ((message.Msg == 0x0133 || message.Msg == 0x0138) && editor.IsHandleCreated && message.LParam == editor.Handle)
            {
                Form form = frame.FindForm();
                if (form != null && form.BackgroundImage != null && editor.Width > 0 && editor.Height > 0)
                {
                    // Editor origin in form client coordinates; for example, an editor at (40,
                    // 120) inside the form gives origin (40, 120).
                    Point origin = form.PointToClient(editor.PointToScreen(Point.Empty));
                    // The cached brush is reused only while all six recorded values still match.
                    // Moving or resizing the editor, or resizing the form, forces a rebuild.
                    bool matches = brush != IntPtr.Zero && width == editor.Width
                        && height == editor.Height && originX == origin.X
                        && originY == origin.Y && formWidth == form.ClientSize.Width
                        && formHeight == form.ClientSize.Height;
                    if (!matches)
                    {
                        ReleaseBrush();
                        width = editor.Width; height = editor.Height;
                        originX = origin.X; originY = origin.Y;
                        formWidth = form.ClientSize.Width; formHeight = form.ClientSize.Height;
                        // Draws the whole form background into an editor-sized bitmap, shifted by
                        // the origin. With origin (40, 120), the background pixel at (40, 120)
                        // lands at the bitmap's (0, 0).
                        using (Bitmap bitmap = new Bitmap(width, height))
                        {
                            using (Graphics graphics = Graphics.FromImage(bitmap))
                                graphics.DrawImage(form.BackgroundImage,
                                    new Rectangle(-origin.X, -origin.Y, formWidth, formHeight));
                            IntPtr handle = bitmap.GetHbitmap();
                            // The temporary GDI bitmap is deleted in finally, whether or not the
                            // brush was created.
                            try { brush = CreatePatternBrush(handle); } finally { DeleteObject(handle); }
                        }
                    }
                    if (brush != IntPtr.Zero)
                    {
                        // WParam is the edit's device context. Pinning the brush origin to (0, 0)
                        // keeps the pattern aligned with the editor's client corner.
                        SetBrushOrgEx(message.WParam, 0, 0, IntPtr.Zero);
                        SetBkMode(message.WParam, 1 /* TRANSPARENT */);
                    System.Drawing.Color text = editor.ForeColor;
                    // Packs the color as a Win32 COLORREF with red in the low byte: R=0xFF,
                    // G=0xD3, B=0x7D gives 0x7DD3FF.
                    SetTextColor(message.WParam, (uint)(text.R | (text.G << 8) | (text.B << 16)));
                        // Returning the brush handle as the result makes the edit paint its
                        // background with it. The early return skips the default handler, which
                        // would supply its own brush.
                        message.Result = brush;
                        return;
                    }
                }
            }
            base.WndProc(ref message);
        }
    }

    /// <summary>
    /// Per-RichTextBox state. Text holds the text last loaded into Clone, and RepaintQueued marks a
    /// pending repaint. Clone is a hidden copy of the box used to query formatting without moving
    /// the real box's selection.
    /// </summary>
    sealed class Cache
    {
        public string Text;
        public bool RepaintQueued;
        public readonly RichTextBox Clone = new RichTextBox();
    }
    static readonly ConditionalWeakTable<RichTextBox, Cache> Caches =
        new ConditionalWeakTable<RichTextBox, Cache>();

    // Builds an image of a RichTextBox over the background image, drawing the
    // visible lines run by run with each run's color and font.
    public static Bitmap Render(System.Windows.Forms.RichTextBox box, System.Drawing.Image wave)
    {
        // Uses at least 1x1 so a zero-sized box still yields a valid bitmap.
        Bitmap image = new Bitmap(Math.Max(1, box.ClientSize.Width),
            Math.Max(1, box.ClientSize.Height));
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image))
        {
            Form form = box.FindForm();
            // Background priority: first the form's background aligned under the box, then the
            // given wave image stretched over the box, then a plain BackColor fill.
            if (form != null && form.BackgroundImage != null
                && form.ClientSize.Width > 0 && form.ClientSize.Height > 0 && box.IsHandleCreated)
            {
                Point origin = form.PointToClient(box.PointToScreen(Point.Empty));
                graphics.DrawImage(form.BackgroundImage, new Rectangle(
                    -origin.X, -origin.Y, form.ClientSize.Width, form.ClientSize.Height));
            }
            else if (wave != null) graphics.DrawImage(wave, new Rectangle(Point.Empty, box.ClientSize));
            else graphics.Clear(box.BackColor);
            // Any exception from here on is swallowed, including DrawRun's measuring and drawing
            // failures. The image is then returned with whatever was already drawn.
            try
            {
                Cache cache = Caches.GetValue(box, TrackSurface);
                string text = box.Text;
                if (text.Length == 0) return image;
                // The clone's RTF is reloaded only when the plain text differs by ordinal
                // comparison, so repeated renders of unchanged text reuse the parsed copy.
                if (!string.Equals(cache.Text, text, StringComparison.Ordinal))
                {
                    cache.Clone.Rtf = box.Rtf;
                    cache.Text = text;
                }
                int firstLine = (int)SendMessage(box.Handle, 206 /* EM_GETFIRSTVISIBLELINE */,
                    IntPtr.Zero, IntPtr.Zero);
                // Keeps character positions inside both the live text and the clone, in case their
                // lengths differ.
                int limit = Math.Min(text.Length, cache.Clone.TextLength);
            // Walks lines from the first visible one. It stops at the first line that has no start
            // index, starts at or past the limit, or begins below the client area.
            for (int line = Math.Max(0, firstLine); ; line++)
            {
                int lineStart = box.GetFirstCharIndexFromLine(line);
                if (lineStart < 0 || lineStart >= limit) break;
                Point linePoint = box.GetPositionFromCharIndex(lineStart);
                if (linePoint.Y >= box.ClientSize.Height) break;
                int nextStart = box.GetFirstCharIndexFromLine(line + 1);
                // The line ends at the next line's start or at the limit. Trailing CR and LF are
                // then trimmed so line breaks are not drawn.
                int lineEnd = nextStart < 0 ? limit : Math.Min(nextStart, limit);
                while (lineEnd > lineStart && (text[lineEnd - 1] == '\r' || text[lineEnd - 1] == '\n')) lineEnd--;
                // Splits each line into runs of equal color and font. Each pass draws one run and
                // advances by its length, which is at least 1.
                for (int position = lineStart; position < lineEnd; )
                {
                    cache.Clone.Select(position, 1);
                    System.Drawing.Color color = cache.Clone.SelectionColor;
                    // Every SelectionFont read returns a Font that is disposed after use, both
                    // here and inside the search.
                    Font runFont = cache.Clone.SelectionFont;
                    try
                    {
                        Font reference = runFont ?? box.Font;
                        // Binary search for the longest run from position whose selection still
                        // reports the first character's color and font; a null font counts as a
                        // mismatch. Example: 10 characters, 4 red then 6 blue. Middle 6 fails
                        // (high 5), 3 matches (low 3), 4 matches (low 4), 5 fails (high 4),
                        // leaving low = 4.
                        int low = 1, high = lineEnd - position;
                        while (low < high)
                        {
                            // Rounding the midpoint up guarantees progress when low is set to
                            // middle, so high = low + 1 cannot loop forever.
                            int middle = low + ((high - low + 1) / 2);
                            cache.Clone.Select(position, middle);
                            System.Drawing.Color middleColor = cache.Clone.SelectionColor;
                            Font middleFont = cache.Clone.SelectionFont;
                            try
                            {
                                bool same = middleColor.ToArgb() == color.ToArgb() && middleFont != null && middleFont.Equals(reference);
                                if (same) low = middle; else high = middle - 1;
                            }
                            finally { if (middleFont != null) middleFont.Dispose(); }
                        }
                        DrawRun(graphics, box, text, position, low, lineEnd, reference, color);
                        position += low;
                    }
                    finally { if (runFont != null) runFont.Dispose(); }
                }
            }
            }
            catch (Exception) { }
        }
        return image;
    }

    /// <summary>
    /// Factory for the cache table, run once per box on its first Render. It wires a coalesced
    /// repaint on text changes and ties the clone's lifetime to the box.
    /// </summary>
    static Cache TrackSurface(RichTextBox box)
    {
        Cache cache = new Cache();
        box.TextChanged += delegate
        {
            // coalesce repeated text changes into one queued repaint
            if (!box.IsHandleCreated || box.IsDisposed || cache.RepaintQueued) return;
            // The flag is set before BeginInvoke, so later changes in the same burst return early.
            // It is cleared inside the posted call, so the first change after the repaint queues
            // again.
            cache.RepaintQueued = true;
            box.BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                cache.RepaintQueued = false;
                if (!box.IsDisposed) box.Invalidate();
            }));
        };
        box.Disposed += delegate { cache.Clone.Dispose(); };
        return cache;
    }
    /// <summary>
    /// Draws one run with GDI text output, starting at the control's own position for the run's
    /// first character. It throws if measuring or drawing fails, or if the first and last
    /// characters of a multi-character run sit on different rows.
    /// </summary>
    static void DrawRun(System.Drawing.Graphics graphics, System.Windows.Forms.RichTextBox box,
        string text, int start, int length, int lineEnd, System.Drawing.Font font, System.Drawing.Color color)
    {
        Point point = box.GetPositionFromCharIndex(start);
        Point last = box.GetPositionFromCharIndex(start + length - 1);
        string runText = text.Substring(start, length);
        int[] advances = new int[length];
        IntPtr dc = graphics.GetHdc();
        IntPtr hFont = IntPtr.Zero, old = IntPtr.Zero;
        try
        {
            hFont = font.ToHfont();
            old = SelectObject(dc, hFont);
            // A one-character run keeps an advances array holding a single zero.
            if (length > 1)
            {
                // Scale the measured advances so the run's last character lands
                // where the control places it.
                int[] cumulative = new int[length];
                NativeSize measured;
                // cumulative[i] is the measured width of the first i+1 characters. The entry at
                // length-2 is therefore the distance from the run's start to the left edge of its
                // last character.
                if (!GetTextExtentExPointW(dc, runText, length, int.MaxValue, IntPtr.Zero, cumulative, out measured)
                    || cumulative[length - 2] <= 0 || last.Y != point.Y)
                    throw new InvalidOperationException("Unable to measure log text");
                // Example: cumulative [8, 16, 24] with a control gap of 20 pixels gives scale
                // 20/16 = 1.25. The targets are 10 and 20, so advances are [10, 10, 0]; the last
                // advance stays 0.
                double scale = Math.Max(0, last.X - point.X) / (double)cumulative[length - 2];
                for (int previous = 0, index = 0; index < length - 1; index++)
                {
                    int target = (int)Math.Round(cumulative[index] * scale);
                    advances[index] = Math.Max(0, target - previous);
                    previous = target;
                }
            }
            SetBkMode(dc, 1 /* TRANSPARENT */);
            SetTextColor(dc, (uint)System.Drawing.ColorTranslator.ToWin32(color));
            if (!ExtTextOutW(dc, point.X, point.Y, 0, IntPtr.Zero, runText, (uint)length, advances))
                throw new InvalidOperationException("Unable to render log text");
        }
        finally
        {
            // The previous font is put back before the created HFONT is deleted, and the DC is
            // always handed back to the Graphics.
            if (old != IntPtr.Zero) SelectObject(dc, old);
            if (hFont != IntPtr.Zero) DeleteObject(hFont);
            graphics.ReleaseHdc(dc);
        }
    }

    // Draws the form's background image aligned under the control, or fills
    // with the control's BackColor when there is none.
    static void DrawAligned(System.Drawing.Graphics g, System.Windows.Forms.Control control)
    {
        System.Windows.Forms.Form form = control.FindForm();
        if (form == null || form.BackgroundImage == null || !control.IsHandleCreated)
        {
            using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(control.BackColor))
                g.FillRectangle(brush, control.ClientRectangle);
            return;
        }
        // Same alignment as in EditorWave: the background is offset by the control's position in
        // the form's client area.
        System.Drawing.Point p = form.PointToClient(
            control.PointToScreen(System.Drawing.Point.Empty));
        g.DrawImage(form.BackgroundImage, new System.Drawing.Rectangle(-p.X, -p.Y,
            form.ClientSize.Width, form.ClientSize.Height));
    }
    public static void PaintEditorScroll(System.Windows.Forms.Control control,
        System.Windows.Forms.PaintEventArgs e)
    {
        // Fills the control with its aligned background, or with BackColor when no background is
        // available.
        DrawAligned(e.Graphics, control);
    }

    // bottom divider line of the list named GalaxyListView1
    public static void DrawPartitionBottom(System.Windows.Forms.ListView list,
        ref System.Windows.Forms.Message message)
    {
        // Returns without drawing unless the list has exactly this name, a handle and a non-empty
        // client area.
        if (list.Name != "GalaxyListView1" || !list.IsHandleCreated ||
            list.ClientSize.Width < 1 || list.ClientSize.Height < 1) return;
        // Win32 WM_PAINT and WM_PRINTCLIENT.
        const int paint = 15, printClient = 792;
        if (message.Msg != paint && message.Msg != printClient) return;
        // For WM_PRINTCLIENT with a DC, it draws into that DC; otherwise it draws on the list's
        // window directly. The line covers the bottom pixel row.
        using (Graphics graphics = (message.Msg == printClient && message.WParam != IntPtr.Zero)
            ? Graphics.FromHdc(message.WParam) : Graphics.FromHwnd(list.Handle))
        using (Pen pen = new Pen(System.Drawing.Color.FromArgb(0xB8, 0x80, 0x33)))
            graphics.DrawLine(pen, 0, list.ClientSize.Height - 1,
                list.ClientSize.Width - 1, list.ClientSize.Height - 1);
    }

    public static void WaveClear(System.Drawing.Graphics g,
        System.Drawing.Color color, System.Windows.Forms.Control control)
    {
        // The color argument plays no part; the fill comes from DrawAligned.
        DrawAligned(g, control);
    }
    public static void WaveFillRectangle(System.Drawing.Graphics g, System.Drawing.Brush brush,
        System.Drawing.Rectangle rect, System.Windows.Forms.Control control)
    {
        // Save and Restore limit the clip to this call, so only pixels inside rect receive the
        // aligned background.
        System.Drawing.Drawing2D.GraphicsState state = g.Save();
        try { g.SetClip(rect, System.Drawing.Drawing2D.CombineMode.Intersect); DrawAligned(g, control); }
        finally { g.Restore(state); }
    }
    public static void WaveFillPath(System.Drawing.Graphics g, System.Drawing.Brush brush,
        System.Drawing.Drawing2D.GraphicsPath path, System.Windows.Forms.Control control)
    {
        // Same as WaveFillRectangle, but clipped to the path's interior.
        System.Drawing.Drawing2D.GraphicsState state = g.Save();
        try { g.SetClip(path, System.Drawing.Drawing2D.CombineMode.Intersect); DrawAligned(g, control); }
        finally { g.Restore(state); }
    }

    /// <summary>
    /// Built on the first call and returned from the static field afterward. Image 0 is the
    /// unchecked box and image 1 the checked one.
    /// </summary>
    public static System.Windows.Forms.ImageList PartitionImages()
    {
        if (partitionImages != null) return partitionImages;
        System.Windows.Forms.ImageList ilist = new System.Windows.Forms.ImageList();
        ilist.ImageSize = new System.Drawing.Size(16, 16);
        ilist.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
        ilist.TransparentColor = System.Drawing.Color.Transparent;
        for (int i = 0; i < 2; i++)
        {
            using (Bitmap bmp = new Bitmap(16, 16))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(System.Drawing.Color.Transparent);
                    PartitionCheck(g, new Rectangle(1, 1, 13, 13), i == 1);
                }
                // A clone is added because bmp is disposed when its using block ends.
                ilist.Images.Add((Bitmap)bmp.Clone());
            }
        }
        partitionImages = ilist;
        return ilist;
    }

    // rounded gold outline on a dark fill, with a check mark when selected
    public static void PartitionCheck(System.Drawing.Graphics g,
        System.Drawing.Rectangle box, bool selected)
    {
        // The smoothing mode is saved and restored in finally, so the caller's Graphics keeps its
        // setting.
        System.Drawing.Drawing2D.SmoothingMode previous = g.SmoothingMode;
        try
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // Used as the arc diameter and clamped to 2..6; a 13x13 box gives 6.
                int radius = Math.Max(2, Math.Min(6, Math.Min(box.Width, box.Height)));
                path.AddArc(box.X, box.Y, radius, radius, 180, 90);
                path.AddArc(box.Right - radius, box.Y, radius, radius, 270, 90);
                path.AddArc(box.Right - radius, box.Bottom - radius, radius, radius, 0, 90);
                path.AddArc(box.X, box.Bottom - radius, radius, radius, 90, 90);
                path.CloseFigure();
                using (System.Drawing.SolidBrush fill = new System.Drawing.SolidBrush(selected
                    ? System.Drawing.Color.FromArgb(0x14, 0x14, 0x14) : System.Drawing.Color.FromArgb(0x14, 0x0C, 0x0F)))
                    g.FillPath(fill, path);
                using (System.Drawing.Pen outline = new System.Drawing.Pen(selected
                    ? System.Drawing.Color.FromArgb(0xFF, 0xCE, 0x74) : System.Drawing.Color.FromArgb(0xA6, 0x6F, 0x39)))
                    g.DrawPath(outline, path);
            }
            // For the 13x13 box at (1, 1), the check runs through (4, 7), (6, 10) and (11, 5).
            if (selected) using (System.Drawing.Pen check = new System.Drawing.Pen(
                System.Drawing.Color.FromArgb(0xFF,0xD8,0x89),1.5f))
                g.DrawLines(check, new System.Drawing.Point[] {
                    new System.Drawing.Point(box.Left + 3, box.Top + 6),
                    new System.Drawing.Point(box.Left + 5, box.Bottom - 4),
                    new System.Drawing.Point(box.Right - 3, box.Top + 4) });
        }
        finally { g.SmoothingMode = previous; }
    }
    public static void PartitionMaster(System.Drawing.Graphics graphics, int x, int y,
        bool selected)
    {
        // The +1 offset and 13x13 size match where PartitionImages places the box inside its 16x16
        // cells.
        PartitionCheck(graphics, new System.Drawing.Rectangle(x + 1, y + 1, 13, 13), selected);
    }

    // rounded outline with a corner diameter of up to 16 pixels
    public static void DrawRoundedRectangle(System.Drawing.Graphics g,
        System.Drawing.Pen pen, System.Drawing.Rectangle rect)
    {
        DrawRoundedCard(g, pen, rect.X, rect.Y, rect.Width, rect.Height);
    }
    public static void DrawRoundedCard(System.Drawing.Graphics g, System.Drawing.Pen pen,
        int x, int y, int width, int height)
    {
        // The corner diameter never exceeds the shorter side, so a 100x10 card gets fully rounded
        // 10-pixel ends. A diameter under 2 draws nothing.
        int diameter = Math.Min(16, Math.Min(width, height));
        if (diameter < 2) return;
        using (System.Drawing.Drawing2D.GraphicsPath path =
            new System.Drawing.Drawing2D.GraphicsPath())
        {
            path.AddArc(x, y, diameter, diameter, 180, 90);
            path.AddArc(x + width - diameter, y, diameter, diameter, 270, 90);
            path.AddArc(x + width - diameter, y + height - diameter,
                diameter, diameter, 0, 90);
            path.AddArc(x, y + height - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            System.Drawing.Drawing2D.SmoothingMode smoothing = g.SmoothingMode;
            try
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.DrawPath(pen, path);
            }
            finally { g.SmoothingMode = smoothing; }
        }
    }
}
