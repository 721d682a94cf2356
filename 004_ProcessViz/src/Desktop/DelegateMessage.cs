/*
 * Declares a callback type that takes one reply string and returns nothing.
 */
namespace ProcessViz.Desktop
{
    public delegate void DelegateMessage(string Reply);
}
