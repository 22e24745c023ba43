using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GalaxyAuthUi
{
    public class MainForm : Form
    {
        static readonly Color Fill = Color.FromArgb(0x14, 0x0C, 0x0F);
        static readonly Color Gold = Color.FromArgb(0xFF, 0xD3, 0x7D);
        static readonly Color Outline = Color.FromArgb(0xB8, 0x80, 0x33);

        readonly GalaxyLog log = new GalaxyLog();
        readonly Panel editorFrame = new Panel();
        readonly TextBox editor = new TextBox();
        readonly PartitionListView partitions = new PartitionListView();

        public MainForm()
        {
            Text = "GALAXY AUTH TOOL";
            ClientSize = new Size(760, 460);
            BackColor = Fill;
            ForeColor = Gold;
            // The background art is not part of these files: a plain bitmap in the fill colour stands for it.
            Bitmap background = new Bitmap(ClientSize.Width, ClientSize.Height);
            using (Graphics graphics = Graphics.FromImage(background)) graphics.Clear(Fill);
            BackgroundImage = background;

            log.ReadOnly = true;
            log.BorderStyle = BorderStyle.None;
            log.BackColor = Fill;
            log.ForeColor = Gold;
            log.Bounds = new Rectangle(20, 20, 420, 360);

            editorFrame.Bounds = new Rectangle(20, 400, 420, 36);
            editor.BorderStyle = BorderStyle.None;
            editor.BackColor = Fill;
            editor.Bounds = new Rectangle(10, 10, 400, 20);
            editorFrame.Controls.Add(editor);
            GalaxyWaveRenderer.AttachEditorWave(editorFrame, editor);
            editorFrame.Paint += (sender, e) => GalaxyWaveRenderer.PaintEditorScroll(editorFrame, e);
            editor.KeyDown += EditorKeyDown;

            partitions.Name = "GalaxyListView1";
            partitions.Bounds = new Rectangle(460, 20, 280, 416);
            partitions.View = View.Details;
            partitions.CheckBoxes = true;
            partitions.StateImageList = GalaxyWaveRenderer.PartitionImages();
            partitions.BackColor = Fill;
            partitions.ForeColor = Gold;
            partitions.Columns.Add("Partition", 250);

            Controls.Add(log);
            Controls.Add(editorFrame);
            Controls.Add(partitions);
            ActiveControl = editor;
            Paint += (sender, e) =>
            {
                using (Pen pen = new Pen(Outline))
                    GalaxyWaveRenderer.DrawRoundedRectangle(e.Graphics, pen, Rectangle.Inflate(log.Bounds, 6, 6));
            };
        }

        void EditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            string name = editor.Text.Trim();
            if (name.Length == 0) return;
            partitions.Items.Add(name).Checked = true;
            log.Select(log.TextLength, 0);
            log.SelectionColor = Gold;
            log.SelectedText = (log.TextLength > 0 ? Environment.NewLine : "") + name;
            editor.Clear();
        }
    }

    // The log: the wave background and its runs are drawn over the box after every paint.
    public class GalaxyLog : RichTextBox
    {
        protected override void WndProc(ref Message m)
        {
            LogPaintFix.Prepare(this, ref m);
            base.WndProc(ref m);
            if (m.Msg != 0x000F) return;
            Form form = FindForm();
            using (Bitmap image = GalaxyWaveRenderer.Render(this, form == null ? null : form.BackgroundImage))
            using (Graphics graphics = CreateGraphics())
                graphics.DrawImage(image, 0, 0);
        }
    }

    // The partition list: its name is the one DrawPartitionBottom draws the divider for.
    public class PartitionListView : ListView
    {
        public PartitionListView()
        {
            OwnerDraw = true;
            DrawColumnHeader += DrawHeader;
            DrawItem += (sender, e) => e.DrawDefault = true;
            DrawSubItem += (sender, e) => e.DrawDefault = true;
            ColumnClick += (sender, e) => CheckAll(!AllChecked);
            ItemChecked += (sender, e) => Invalidate(true);
        }

        bool AllChecked
        {
            get { return Items.Count > 0 && Items.Cast<ListViewItem>().All(item => item.Checked); }
        }

        void CheckAll(bool check)
        {
            BeginUpdate();
            foreach (ListViewItem item in Items) item.Checked = check;
            EndUpdate();
        }

        void DrawHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            using (Brush brush = new SolidBrush(BackColor))
                GalaxyWaveRenderer.WaveFillRectangle(e.Graphics, brush, e.Bounds, this);
            GalaxyWaveRenderer.PartitionMaster(e.Graphics, e.Bounds.X + 3, e.Bounds.Y + (e.Bounds.Height - 16) / 2, AllChecked);
            Rectangle text = new Rectangle(e.Bounds.X + 22, e.Bounds.Y, e.Bounds.Width - 22, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, e.Header.Text, Font, text, ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            QcomScrollbarFix.Update(this, ref m);
            GalaxyWaveRenderer.DrawPartitionBottom(this, ref m);
        }
    }
}
