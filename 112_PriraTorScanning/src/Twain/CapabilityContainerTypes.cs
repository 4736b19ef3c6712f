/*
 * Names four capability value shapes: single value, array, enumeration or range.
 */
namespace PriraTor.Scanning.Twain;

internal enum CapabilityContainerTypes
{
    OneValue = 0,
    Array = 1,
    Enum = 2,
    Range = 3
}
