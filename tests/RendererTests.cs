using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GalaxyAuthUi;
using Xunit;

public class RendererTests
{
    static readonly Color Gold = Color.FromArgb(0xFF, 0xD3, 0x7D);

    static bool Same(Color expected, Color actual) { return expected.ToArgb() == actual.ToArgb(); }

    [Fact]
    public void BackgroundsAreTheFormImageAtTheControlsOffsetElseWaveElseBackColor()
    {
        using (Form form = new Form { ClientSize = new Size(100, 80) })
        using (Bitmap art = new Bitmap(100, 80))
        using (Bitmap wave = new Bitmap(4, 4))
        {
            using (Graphics g = Graphics.FromImage(art)) { g.Clear(Color.Red); g.FillRectangle(Brushes.Blue, 30, 20, 40, 30); }
            using (Graphics g = Graphics.FromImage(wave)) g.Clear(Color.Green);
            RichTextBox box = new RichTextBox { Bounds = new Rectangle(30, 20, 40, 30), BorderStyle = BorderStyle.None, BackColor = Color.Yellow };
            Panel frame = new Panel { Bounds = new Rectangle(30, 20, 40, 30) };
            form.Controls.Add(box);
            form.Controls.Add(frame);
            form.Show();
            form.BackgroundImage = art;
            using (Bitmap image = GalaxyWaveRenderer.Render(box, wave))
            {
                Assert.Equal(box.ClientSize, image.Size);
                Assert.True(Same(Color.Blue, image.GetPixel(1, 1)) && Same(Color.Blue, image.GetPixel(image.Width - 2, image.Height - 2)));
            }
            using (Bitmap image = new Bitmap(40, 30))
            using (Graphics g = Graphics.FromImage(image))
            {
                GalaxyWaveRenderer.PaintEditorScroll(frame, new PaintEventArgs(g, frame.ClientRectangle));
                Assert.True(Same(Color.Blue, image.GetPixel(1, 1)) && Same(Color.Blue, image.GetPixel(38, 28)));
            }
            form.BackgroundImage = null;
            using (Bitmap image = GalaxyWaveRenderer.Render(box, wave)) Assert.True(Same(Color.Green, image.GetPixel(20, 15)));
            // Empty text gives the background alone.
            using (Bitmap image = GalaxyWaveRenderer.Render(box, null))
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++) Assert.True(Same(Color.Yellow, image.GetPixel(x, y)));
            box.Size = Size.Empty;
            using (Bitmap image = GalaxyWaveRenderer.Render(box, wave)) Assert.Equal(new Size(1, 1), image.Size);
        }
    }

    [Fact]
    public void TextChangesAfterRenderQueueOneRepaintPerBurst()
    {
        using (Form form = new Form())
        {
            RichTextBox tracked = new RichTextBox(), plain = new RichTextBox();
            form.Controls.Add(tracked);
            form.Controls.Add(plain);
            form.Show();
            GalaxyWaveRenderer.Render(tracked, null).Dispose();
            int trackedRepaints = 0, plainRepaints = 0;
            tracked.Invalidated += (sender, e) => trackedRepaints++;
            plain.Invalidated += (sender, e) => plainRepaints++;
            // Each burst of changes queues one repaint, and the next burst queues another.
            foreach (string burst in new[] { "a", "b" })
            {
                foreach (string text in new[] { burst, burst + burst, burst + burst + burst }) { tracked.Text = text; plain.Text = text; }
                Application.DoEvents();
            }
            Assert.Equal(plainRepaints + 2, trackedRepaints);
        }
    }

    [Fact]
    public void PartitionImagesAreOneSharedPairWithTheCheckInIndexOne()
    {
        ImageList images = GalaxyWaveRenderer.PartitionImages();
        Assert.Same(images, GalaxyWaveRenderer.PartitionImages());
        Assert.Equal(2, images.Images.Count);
        Assert.Equal(new Size(16, 16), images.ImageSize);
        // 6,10 lies on the check mark's stroke.
        using (Bitmap unchecked_ = new Bitmap(images.Images[0]))
        using (Bitmap checked_ = new Bitmap(images.Images[1]))
        {
            Assert.True(checked_.GetPixel(6, 10).R > 0xC0);
            Assert.True(unchecked_.GetPixel(6, 10).R < 0x40);
        }
    }

    [Fact]
    public void RoundedCardsSkipTinySizesAndCapTheCornerAt16()
    {
        using (Bitmap image = new Bitmap(40, 40))
        using (Graphics g = Graphics.FromImage(image))
        using (Pen pen = new Pen(Color.Red))
        {
            GalaxyWaveRenderer.DrawRoundedCard(g, pen, 0, 0, 1, 40);
            for (int y = 0; y < 40; y++) Assert.Equal(0, image.GetPixel(0, y).A);
            GalaxyWaveRenderer.DrawRoundedRectangle(g, pen, new Rectangle(0, 0, 39, 39));
            // A 16 px corner leaves the top edge straight from x = 8; a larger one would curve it away.
            Assert.NotEqual(0, image.GetPixel(10, 0).A);
            Assert.Equal(0, image.GetPixel(1, 1).A);
        }
    }

    [Fact]
    public void WaveFillsPaintInsideTheShapeAndKeepTheCallersClip()
    {
        using (Control control = new Control { BackColor = Color.Red, Size = new Size(20, 20) })
        using (Bitmap image = new Bitmap(20, 20))
        using (Graphics g = Graphics.FromImage(image))
        using (GraphicsPath path = new GraphicsPath())
        {
            g.SetClip(new Rectangle(0, 0, 15, 20));
            GalaxyWaveRenderer.WaveFillRectangle(g, Brushes.Black, new Rectangle(5, 2, 20, 5), control);
            Assert.True(Same(Color.Red, image.GetPixel(10, 4)));
            Assert.Equal(0, image.GetPixel(10, 8).A);
            Assert.Equal(0, image.GetPixel(17, 4).A);
            path.AddEllipse(0, 10, 10, 10);
            GalaxyWaveRenderer.WaveFillPath(g, Brushes.Black, path, control);
            Assert.True(Same(Color.Red, image.GetPixel(5, 15)));
            Assert.Equal(0, image.GetPixel(0, 10).A);
            Assert.Equal(new RectangleF(0, 0, 15, 20), g.ClipBounds);
        }
    }

    [Fact]
    public void EditorsStayGoldAndAFrameKeepsItsFirstEditor()
    {
        using (Panel frame = new Panel())
        using (TextBox first = new TextBox())
        using (TextBox second = new TextBox())
        {
            GalaxyWaveRenderer.AttachEditorWave(frame, first);
            first.ForeColor = Color.Red;
            Assert.True(Same(Gold, first.ForeColor));
            GalaxyWaveRenderer.AttachEditorWave(frame, second);
            second.ForeColor = Color.Red;
            Assert.True(Same(Color.Red, second.ForeColor));
        }
    }

    [Fact]
    public void OnlyGalaxyListView1GetsTheBottomDivider()
    {
        using (Form form = new Form())
        {
            PartitionListView list = new PartitionListView { Name = "GalaxyListView1", Bounds = new Rectangle(0, 0, 60, 40) };
            form.Controls.Add(list);
            form.Show();
            using (Bitmap image = PrintBottom(list))
                Assert.True(Same(Color.FromArgb(0xB8, 0x80, 0x33), image.GetPixel(10, image.Height - 1)));
            list.Name = "Other";
            using (Bitmap image = PrintBottom(list)) Assert.Equal(0, image.GetPixel(10, image.Height - 1).A);
        }
    }

    static Bitmap PrintBottom(ListView list)
    {
        Bitmap image = new Bitmap(list.ClientSize.Width, list.ClientSize.Height);
        using (Graphics g = Graphics.FromImage(image))
        {
            System.IntPtr dc = g.GetHdc();
            try
            {
                Message print = Message.Create(list.Handle, 792 /* WM_PRINTCLIENT */, dc, System.IntPtr.Zero);
                GalaxyWaveRenderer.DrawPartitionBottom(list, ref print);
            }
            finally { g.ReleaseHdc(dc); }
        }
        return image;
    }
}
