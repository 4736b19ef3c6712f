/*
 * A callback contract for objects that must react when a colour or brightness value changes.
 */
namespace PriraTor.Desktop.Common
{
  internal interface IColourAndBrightnessListener
  {
    void ColourOrBrightnessChanged(ColourAndBrightness colour_and_brightness);
  }
}
