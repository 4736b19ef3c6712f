/*
 * String names for the two separator types, black and barcode.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal static class SeparatorTypeNames
    {
        public const string Black = "Black";
        public const string Barcode = "Barcode";
    }
}
