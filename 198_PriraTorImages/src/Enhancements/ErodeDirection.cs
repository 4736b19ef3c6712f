namespace PriraTor.Images.Enhancements;

public enum ErodeDirection
{
  All,
  Down,
  Left,
  Right,
  Up
}
