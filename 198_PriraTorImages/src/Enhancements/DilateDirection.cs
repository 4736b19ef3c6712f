namespace PriraTor.Images.Enhancements;

public enum DilateDirection
{
  All,
  Down,
  Left,
  Right,
  Up,
  // Names Core (110) uses; new members.
  Both = 5,
  DiagonalDown = 6,
  Horizontal = 7,
  Vertical = 8,
  VerticalDown = 9,
  VerticalUp = 10,
}
