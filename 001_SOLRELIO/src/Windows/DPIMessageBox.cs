/*
 * Static entry point that shows the custom modal message box and turns the button the user pressed
 * into a result value. Every Show overload fills in defaults and forwards to a fuller one; the
 * longest ones build a DPIMessageBoxModel and hand it to ShowMessageBoxDialog. That method creates
 * a DPIMessageBoxWindow, binds the model as its data context, blocks in ShowDialog, then reads the
 * window's ProDialogResult, which the window's click and key handlers set before closing. The raw
 * value only says which of three button positions was used; the model's Button layout decides
 * whether that means OK, Yes, No or Cancel.
 */
using System.Windows;
using SOLRELIO.Common;

/// <summary>
/// Shows a message box with the specified message text and title.
/// </summary>
namespace SOLRELIO.Windows
{
    public static class DPIMessageBox
    {
        public static DPIMessageBoxResults Show(string messageText)
        {
            // Chains through the three-argument overload, ending with a null owner, no icon and a
            // None preset result.
            return Show(messageText, string.Empty, DPIMessageBoxButtons.OK);
        }

        public static DPIMessageBoxResults Show(Window owner, string messageText)
        {
            return Show(owner, messageText, string.Empty, DPIMessageBoxButtons.OK);
        }

        public static DPIMessageBoxResults Show(string messageText, string caption)
        {
            return Show(messageText, caption, DPIMessageBoxButtons.OK);
        }

        public static DPIMessageBoxResults Show(Window owner, string messageText, string caption)
        {
            return Show(owner, messageText, caption, DPIMessageBoxButtons.OK);
        }

        public static DPIMessageBoxResults Show(string messageText, string caption, DPIMessageBoxButtons button)
        {
            return Show(null, messageText, caption, button, MessageBoxImage.None, DPIMessageBoxResults.None);
        }

        public static DPIMessageBoxResults Show(Window owner, string messageText, string caption, DPIMessageBoxButtons button)
        {
            return Show(owner, messageText, caption, button, MessageBoxImage.None, DPIMessageBoxResults.None);
        }

        public static DPIMessageBoxResults Show(string messageText, string caption, DPIMessageBoxButtons button, MessageBoxImage icon)
        {
            return Show(null, messageText, caption, button, icon, DPIMessageBoxResults.None);
        }

        public static DPIMessageBoxResults Show(Window owner, string messageText, string caption, DPIMessageBoxButtons button, MessageBoxImage icon)
        {
            return Show(owner, messageText, caption, button, icon, DPIMessageBoxResults.None);
        }

        public static DPIMessageBoxResults Show(string messageText, string caption, DPIMessageBoxButtons button, MessageBoxImage icon, DPIMessageBoxResults result)
        {
            return Show(null, messageText, caption, button, icon, result);
        }

        public static DPIMessageBoxResults Show(Window owner, string messageText, string caption, DPIMessageBoxButtons button, MessageBoxImage icon, DPIMessageBoxResults result)
        {
            DPIMessageBoxModel model = new DPIMessageBoxModel(owner, messageText, caption, button, icon, result);
            return ShowMessageBoxDialog(model);
        }

        /// <summary>
        /// This overload and the two below skip the owner path and use model constructors that
        /// leave owner unset.
        /// </summary>
        public static DPIMessageBoxResults Show(string messageText, string caption, DPIMessageBoxButtons button, MessageBoxImage icon, DPIMessageBoxDefaultButton defaultButton)
        {
            DPIMessageBoxModel model = new DPIMessageBoxModel(messageText, caption, button, icon, defaultButton);
            return ShowMessageBoxDialog(model);
        }

        public static DPIMessageBoxResults Show(string messageText, string caption, DPIMessageBoxButtons button,
           MessageBoxImage icon, MessageBoxOptions option, DPIMessageBoxDefaultButton defaultButton)
        {
            DPIMessageBoxModel model = new DPIMessageBoxModel(messageText, caption, button, icon, option, defaultButton);
            return ShowMessageBoxDialog(model);
        }

        public static DPIMessageBoxResults Show(string messageText, string caption, DPIMessageBoxButtons button,
           MessageBoxImage icon, DPIMessageBoxResults result, MessageBoxOptions option, DPIMessageBoxDefaultButton defaultButton)
        {
            // Calls the model constructor whose parameters run result, option, default button;
            // that argument order is what selects it.
            DPIMessageBoxModel model = new DPIMessageBoxModel(messageText, caption, button, icon, result, option, defaultButton);
            return ShowMessageBoxDialog(model);
        }

        /// <summary>
        /// Show messagebox to user
        /// </summary>
        /// <param name="model">The view model for the messagebox</param>
        /// <returns></returns>
        private static DPIMessageBoxResults ShowMessageBoxDialog(DPIMessageBoxModel model)
        {
            // A new window per call; DataContext is set before ShowDialog so the window's
            // DataContextChanged handler lays out the buttons first.
            DPIMessageBoxWindow window = new DPIMessageBoxWindow();
            window.DataContext = model;
            // ShowDialog blocks until the window closes, so ProDialogResult is final when read
            // below.
            window.ShowDialog();

            switch (window.ProDialogResult)
            {

                // Example: with YesNo the first button reads Yes and this returns Yes; with OK or
                // OKCancel it returns OK.
                case DPIMessageBoxReturnValue.OkYesApply:
                    if (model.Button == DPIMessageBoxButtons.OK || model.Button == DPIMessageBoxButtons.OKCancel)
                        return DPIMessageBoxResults.OK;
                    else if (model.Button == DPIMessageBoxButtons.YesNo || model.Button == DPIMessageBoxButtons.YesNoCancel)
                        return DPIMessageBoxResults.Yes;
                    break;
                // The middle button means No for YesNo layouts; for OK and OKCancel the window
                // collapses it, but the mapping still gives Cancel.
                case DPIMessageBoxReturnValue.NoDiscard:
                    if (model.Button == DPIMessageBoxButtons.OK || model.Button == DPIMessageBoxButtons.OKCancel)
                        return DPIMessageBoxResults.Cancel;
                    if (model.Button == DPIMessageBoxButtons.YesNo || model.Button == DPIMessageBoxButtons.YesNoCancel)
                        return DPIMessageBoxResults.No;
                    break;
                // Cancel also comes from Escape or the close button, so an OK-only box dismissed
                // that way gets None.
                case DPIMessageBoxReturnValue.Cancel:
                    if (model.Button == DPIMessageBoxButtons.YesNo || model.Button == DPIMessageBoxButtons.YesNoCancel)
                        return DPIMessageBoxResults.Cancel;
                    if (model.Button == DPIMessageBoxButtons.OKCancel)
                        return DPIMessageBoxResults.Cancel;
                    break;
            }
            // Any pairing of return value and layout not matched above falls through to None.
            return DPIMessageBoxResults.None;
        }
    }
}
