/*
 * Distinguishes opening an existing project from creating a new one.
 */
namespace DBConverter
{
  public enum ProjectMode : int
  {
    Open,
    New
  }
}
