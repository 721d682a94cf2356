/*
 * Names the three project source types as integer-backed values.
 */
namespace DBConverter
{
  public enum ProjectsType : int
  {
    Gen5,
    ProLinkIIorIII,
    CloudServer
  }
}
