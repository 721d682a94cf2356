/*
 * Static readonly WPF colors; the gray and green fields hold the DarkGray and LightGreen shades.
 */
using System.Windows.Media;

namespace DVT
{
   public static class DataVizColorConstants
    {
        public static readonly Color RedColor = Colors.Red;
        public static readonly Color GrayColor = Colors.DarkGray;
        public static readonly Color GreenColor = Colors.LightGreen;
        public static readonly Color YellowColor = Colors.Yellow;
    }
}
