/*
 * The window of the change-log details; the shell becomes its owner when it is opened.
 */
using System.Windows;

namespace ProcessViz.Desktop
{
    public class ChangeLogDetails : Window
    {
    }
}
