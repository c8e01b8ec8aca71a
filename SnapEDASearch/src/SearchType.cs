/*
 * Names which side of a part is meant: its symbol or its footprint.
 */
namespace SnapEDASearch
{
  public enum SearchType
  {
    Symbol,
    Footprint
  }
}
