/*
 * Rotation choices; Rotate_None comes last, so the default value zero is Rotate_90.
 */
namespace PriraTor.Desktop.Dialogs
{
    internal enum Rotations
    {
        Rotate_90,
        Rotate_180,
        Rotate_270,
        Rotate_None
    }
}
