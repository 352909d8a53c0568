/*
 * Two pier sides: East is 0 and West is 1, by declaration order.
 */
namespace TalviRen.ComWrappers.ASCOM
{
  public enum PierSide
  {
    East,
    West
  }
}
