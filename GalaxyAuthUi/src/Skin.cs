using System.Drawing;
using System.Windows.Forms;

namespace GalaxyAuthUi
{
    public static class Skin
    {
        public static Form CreateMessageForm(string title, string message, bool framed)
        {
            Color fill = Color.FromArgb(0x14, 0x0C, 0x0F);
            Color text = Color.FromArgb(0xFF, 0xD3, 0x7D);
            Color outline = Color.FromArgb(0xB8, 0x80, 0x33);
            Form form = new Form
            {
                Text = title,
                ClientSize = new Size(380, 170),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.CenterParent,
                BackColor = fill,
                ForeColor = text,
            };
            Button ok = new Button
            {
                Text = "OK",
                DialogResult = DialogResult.OK,
                FlatStyle = FlatStyle.Flat,
                Size = new Size(90, 28),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
            };
            ok.FlatAppearance.BorderColor = outline;
            ok.Location = new Point(form.ClientSize.Width - ok.Width - 16, form.ClientSize.Height - ok.Height - 14);
            Label label = new Label
            {
                Text = message,
                Location = new Point(20, 18),
                Size = new Size(form.ClientSize.Width - 40, ok.Top - 30),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
            };
            form.Controls.Add(label);
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            if (framed)
            {
                form.Paint += (sender, e) =>
                {
                    using (Pen pen = new Pen(outline))
                        GalaxyWaveRenderer.DrawRoundedRectangle(e.Graphics, pen, new Rectangle(8, 8,
                            form.ClientSize.Width - 17, ok.Top - 14));
                };
            }
            return form;
        }

        public static Form CreateCompactMessageForm(string title, string message)
        {
            Form form = CreateMessageForm(title, message, false);
            form.ClientSize = new Size(300, 120);
            return form;
        }
    }
}
