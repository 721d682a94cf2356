/*
 * The program's message box. It is SOLRELIO's DPIMessageBox: DVTMessageBoxButtons and
 * DVTMessageBoxResults are the project files' aliases of its button and result enums. The
 * bootstrapper makes one at the start; the message box needs nothing from it.
 */
using System.Windows;
using Microsoft.Practices.Unity;
using SOLRELIO.Localization;
using SOLRELIO.Windows;

namespace ProcessViz.Desktop
{
    public class DVTMessageBox
    {
        public DVTMessageBox(IUnityContainer container, ResourceProvider resourceProvider)
        {
        }

        public static DVTMessageBoxResults Show(string messageText, string caption, DVTMessageBoxButtons button, MessageBoxImage icon)
        {
            return DPIMessageBox.Show(messageText, caption, button, icon);
        }

        public static DVTMessageBoxResults Show(string messageText, string caption, DVTMessageBoxButtons button, MessageBoxImage icon, DVTMessageBoxResults defaultResult)
        {
            return DPIMessageBox.Show(messageText, caption, button, icon, defaultResult);
        }
    }
}
