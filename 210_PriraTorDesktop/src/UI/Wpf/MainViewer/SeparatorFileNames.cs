/*
 * File names of separator images: black, barcode, and a sample black image.
 */
namespace PriraTor.Desktop.UI.Wpf.MainViewer
{
    internal static class SeparatorFileNames
    {
        public const string Black = "black_def_sep.tif";
        public const string Barcode = "bcr_def_sep.tif";
        public const string SampleBlack = "def_sep.tif";
    }
}
