/*
 * Names the two chart display modes, Overview and Compare, as integer values.
 */
namespace DBConverter
{
  public enum ChartMode : int
  {
    Overview,
    Compare
  }
}
