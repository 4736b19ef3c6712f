/*
 * Rotation choices; Rotate_None comes last, so its value is 3, not 0.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal enum Rotations
    {
        Rotate_90,
        Rotate_180,
        Rotate_270,
        Rotate_None
    }
}
