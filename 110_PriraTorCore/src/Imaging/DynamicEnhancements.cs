/*
 * Internal enhancement choice: None, Thin or Thicken; None is zero, the default.
 */
namespace PriraTor.Core.Imaging;

internal enum DynamicEnhancements
{
    None,
    Thin,
    Thicken
}
