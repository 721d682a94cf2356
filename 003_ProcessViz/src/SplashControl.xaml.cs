/*
 * A bare window whose constructor only loads its XAML content, an empty grid.
 */
using System.Windows;

namespace ProcessViz
{
	/// <summary>
    /// Interaction logic for SplashControl.xaml
    /// </summary>
    public partial class SplashControl : System.Windows.Window
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SplashControl"/> class.
        /// </summary>
        public SplashControl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
