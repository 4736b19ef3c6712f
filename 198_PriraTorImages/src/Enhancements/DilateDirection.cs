namespace PriraTor.Images.Enhancements;

public enum DilateDirection
{
  All,
  Down,
  Left,
  Right,
  Up
}
