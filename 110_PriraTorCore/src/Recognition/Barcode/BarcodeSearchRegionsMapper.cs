/*
 * Translates each configured barcode search location into the recognition search region of the
 * same name, one to one.
 */
using PriraTor.Configuration.Models;
using PriraTor.Recognition.Barcode;

namespace PriraTor.Core.Recognition.Barcode;

public class BarcodeSearchRegionsMapper
{
    /// <summary>
    /// Any value not listed, such as an undefined integer cast to the enum, throws an
    /// ArgumentException naming it, so BarcodeSearchOptionsBuilder.Build fails.
    /// </summary>
    public static BarcodeSearchRegions Map(BarcodeSearchLocations search_region) => search_region switch
    {
        BarcodeSearchLocations.FirstPage => BarcodeSearchRegions.FirstPage,

        BarcodeSearchLocations.LastPage => BarcodeSearchRegions.LastPage,

        BarcodeSearchLocations.FirstQuarter => BarcodeSearchRegions.FirstQuarter,

        BarcodeSearchLocations.SecondQuarter => BarcodeSearchRegions.SecondQuarter,

        BarcodeSearchLocations.ThirdQuarter => BarcodeSearchRegions.ThirdQuarter,

        BarcodeSearchLocations.FourthQuarter => BarcodeSearchRegions.FourthQuarter,

        BarcodeSearchLocations.TopLeftCorner => BarcodeSearchRegions.TopLeftCorner,

        BarcodeSearchLocations.TopRightCorner => BarcodeSearchRegions.TopRightCorner,

        BarcodeSearchLocations.BottomLeftCorner => BarcodeSearchRegions.BottomLeftCorner,

        BarcodeSearchLocations.BottomRightCorner => BarcodeSearchRegions.BottomRightCorner,

        _ => throw new ArgumentException($"Barcode search region {search_region} is not supported"),
    };
}
