/*
 * String names for the Black and Barcode separator types.
 */
using PriraTor.Documents.Toolkit;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal static class SeparatorTypeNames
    {
        public const string Black = "Black";
        public const string Barcode = "Barcode";
    }
}
