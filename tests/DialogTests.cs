using System;
using System.Linq;
using System.Windows.Forms;
using GalaxyAuthUi;
using Xunit;

public class DialogTests
{
    // Shows a dialog, reads it once it is open and presses its OK button, as a user would.
    static Tuple<DialogResult, string, string> Answer(Func<DialogResult> show)
    {
        string caption = null, message = null;
        using (Timer timer = new Timer { Interval = 50 })
        {
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal);
                if (dialog == null) return;
                timer.Stop();
                caption = dialog.Text;
                message = dialog.Controls.OfType<Label>().Single().Text;
                Button ok = dialog.Controls.OfType<Button>().Single();
                Assert.Same(ok, dialog.AcceptButton);
                ok.PerformClick();
            };
            timer.Start();
            DialogResult result = show();
            return Tuple.Create(result, caption, message);
        }
    }

    [Fact]
    public void MessagesTakeTheOwnerFormsCaptionElseTheDefault()
    {
        using (Form owner = new Form { Text = "Flash" })
        {
            owner.Show();
            Assert.Equal(Tuple.Create(DialogResult.OK, "Flash", "Low battery"),
                Answer(() => GalaxyDialog.ShowWarning(owner, "Low battery")));
            owner.Text = " ";
            Assert.Equal("GALAXY AUTH TOOL", Answer(() => GalaxyDialog.ShowInformation(owner, "Done")).Item2);
            Control notAForm = new Panel();
            owner.Controls.Add(notAForm);
            Assert.Equal("GALAXY AUTH TOOL", Answer(() => GalaxyDialog.ShowError(notAForm, "Failed")).Item2);
        }
    }

    [Fact]
    public void BlankTitlesFallBackToEachVariantsDefault()
    {
        Assert.Equal(Tuple.Create(DialogResult.OK, "GALAXY AUTH TOOL", "Saved"),
            Answer(() => GalaxyDialog.Show(null, "", "Saved")));
        Assert.Equal(Tuple.Create(DialogResult.OK, "GALAXY TOOL", "Busy"),
            Answer(() => GalaxyDialog.ShowCompact(null, " ", "Busy")));
    }
}
