/*
 * File names of separator page images: the black and barcode defaults plus a sample black one, all
 * with a TIFF extension.
 */
using PriraTor.Core.Configuration;
using PriraTor.Core.Jobs;
using Application = PriraTor.Desktop.Win32Utils.Application;

namespace PriraTor.Desktop.UI.Wpf.Presenters
{
    internal static class SeparatorFileNames
    {
        public const string Black = "black_def_sep.tif";
        public const string Barcode = "bcr_def_sep.tif";
        public const string SampleBlack = "def_sep.tif";
    }
}
