/*
 * Shows modal message dialogs built by Skin and returns the button the user chose. The warning,
 * information and error helpers all take their title from the owner's caption through
 * ResolveTitle, then go through Show.
 */
using System.Windows.Forms;

namespace GalaxyAuthUi
{
    public static class GalaxyDialog
    {
        public static DialogResult ShowWarning(IWin32Window owner, string message)
        {
            return Show(owner, ResolveTitle(owner), message);
        }

        public static DialogResult ShowInformation(IWin32Window owner, string message)
        {
            return Show(owner, ResolveTitle(owner), message);
        }

        public static DialogResult ShowError(IWin32Window owner, string message)
        {
            return Show(owner, ResolveTitle(owner), message);
        }

        public static DialogResult Show(IWin32Window owner, string title, string message)
        {
            // A blank or whitespace title falls back to the default; the using block disposes the
            // form, since a form shown with ShowDialog is not disposed when it closes.
            using (Form dialog = Skin.CreateMessageForm(string.IsNullOrWhiteSpace(title) ? "GALAXY AUTH TOOL" : title, message, true))
            {
                // With no owner, the parameterless ShowDialog is used.
                return owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            }
        }

        public static DialogResult ShowCompact(IWin32Window owner, string title, string message)
        {
            // The compact form has its own default title.
            using (Form dialog = Skin.CreateCompactMessageForm(string.IsNullOrWhiteSpace(title) ? "GALAXY TOOL" : title, message))
            {
                return owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            }
        }

        private static string ResolveTitle(IWin32Window owner)
        {
            // Only an owner that is a Form gives a caption; null owners, other window types and
            // blank captions get the default title.
            Form form = owner as Form;
            if (form != null && !string.IsNullOrWhiteSpace(form.Text))
            {
                return form.Text;
            }

            return "GALAXY AUTH TOOL";
        }
    }
}
