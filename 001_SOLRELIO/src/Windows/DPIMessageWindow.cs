/*
 * Window base class styled from its theme default style; if the applied template contains a
 * PART_Border it drags the window, and a PART_button closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

/// <summary>
/// Controls the UI functionality of DPI message box
/// </summary>
namespace SOLRELIO.Windows
{
    public class DPIMessageWindow : Window
    {
        static DPIMessageWindow()
        {
            // Makes WPF look up the default style keyed by this type instead of Window's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DPIMessageWindow), new FrameworkPropertyMetadata(typeof(DPIMessageWindow)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Template parts are optional; a missing or wrongly typed part is just skipped.
            Border border = GetTemplateChild("PART_Border") as Border;
            if (border != null)
            {
                // For move the GUI screen when you press the window with the mouse
                border.MouseLeftButtonDown += new MouseButtonEventHandler(border_MouseLeftButtonDown);
            }

            Button button = GetTemplateChild("PART_button") as Button;
            if (button != null)
            {
                button.Click += new RoutedEventHandler(button_Click);
                // IsCancel lets Escape press this button, which closes the window.
                button.IsCancel = true;
            }
        }

        void button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
