// The route separator codes and barcode selections RouteExtensions names (not held by the shipped files); written from
// RouteConfiguration's own reading of SeparatorType (0 fixed page count, 1 separator/blank pages, 2 barcode, 3 and
// anything else other) and the BarcodeTypeFlags members.
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Settings.Models.Extensions;

internal static class RouteSeparatorType
{
    public const int Dbcp = 0;
    public const int BlankPage = 1;
    public const int Barcode = 2;
    public const int Other = 3;
}

internal static class BarcodeType
{
    /// <summary>Every UPC/EAN symbology with its add-ons.</summary>
    public const BarcodeTypeFlags extUPCD_All = BarcodeTypeFlags.TypeUPCA | BarcodeTypeFlags.TypeUPCE | BarcodeTypeFlags.TypeEAN13
                                                | BarcodeTypeFlags.TypeEAN8 | BarcodeTypeFlags.TypeAdd2 | BarcodeTypeFlags.TypeAdd5;

    public const BarcodeTypeFlags pdf417All = BarcodeTypeFlags.TypePDF417;
}
