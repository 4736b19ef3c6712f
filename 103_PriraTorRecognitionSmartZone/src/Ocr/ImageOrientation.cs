/*
 * Orientations the OCR engine reports, converted to clockwise rotations by
 * SmartZoneOcrProviderScope.
 */
namespace PriraTor.Recognition.SmartZone.Ocr;

internal enum ImageOrientation
{
    Up = 0,
    Left = 1,
    Right = 2,
    Down = 3,
}
