/*
 * The workspace's loading picture. The program ships no animation for it, so it stays blank.
 */
using System.Windows.Controls;

namespace ProcessViz.Desktop
{
    public class GifImage : Image
    {
    }
}
