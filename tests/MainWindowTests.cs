using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalaxyAuthUi;
using Xunit;

public class MainWindowTests
{
    static T Find<T>(Control parent) where T : Control
    {
        return parent.Controls.OfType<T>().Concat(parent.Controls.Cast<Control>().Select(Find<T>)).FirstOrDefault(found => found != null);
    }

    static void Raise(Control control, string handler, object args)
    {
        control.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null,
            new[] { args.GetType() }, null).Invoke(control, new[] { args });
    }

    [Fact]
    public void EnteredNamesBecomeCheckedRowsAndGoldLogLinesAndTheHeaderTogglesThemAll()
    {
        using (MainForm form = new MainForm())
        {
            form.Show();
            TextBox editor = Find<TextBox>(form);
            PartitionListView list = Find<PartitionListView>(form);
            GalaxyLog log = Find<GalaxyLog>(form);
            foreach (string name in new[] { "BOOT", "RECOVERY" })
            {
                editor.Text = name;
                Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            }
            form.Refresh();
            Application.DoEvents();

            Assert.Equal("GALAXY AUTH TOOL", form.Text);
            Assert.Equal("", editor.Text);
            Assert.Equal(new[] { "BOOT", "RECOVERY" }, list.Items.Cast<ListViewItem>().Select(item => item.Text));
            Assert.All(list.Items.Cast<ListViewItem>(), item => Assert.True(item.Checked));
            Assert.Equal(new[] { "BOOT", "RECOVERY" }, log.Lines);
            log.Select(log.TextLength - 3, 3);
            Assert.Equal(Color.FromArgb(0xFF, 0xD3, 0x7D).ToArgb(), log.SelectionColor.ToArgb());

            Raise(list, "OnColumnClick", new ColumnClickEventArgs(0));
            Assert.All(list.Items.Cast<ListViewItem>(), item => Assert.False(item.Checked));
            list.Items[0].Checked = true;
            Raise(list, "OnColumnClick", new ColumnClickEventArgs(0));
            Assert.All(list.Items.Cast<ListViewItem>(), item => Assert.True(item.Checked));

            // The paint fixes reach the user32 stand-in rather than throwing.
            Message paint = Message.Create(log.Handle, 0x000F, System.IntPtr.Zero, System.IntPtr.Zero);
            LogPaintFix.Prepare(log, ref paint);
            QcomScrollbarFix.Update(list, ref paint);
        }
    }
}
