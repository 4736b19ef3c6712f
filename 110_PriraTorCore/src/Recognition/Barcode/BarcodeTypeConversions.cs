// Written for the build (not shipped): converts between the configured barcode type flags (one bit per
// type, as the settings store them) and the reader's own barcode types, both ways.
using Drarivan.BarcodeXpressSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Recognition.Barcode;

namespace PriraTor.Core.Recognition.Barcode;

internal static class BarcodeTypeConversions
{
    /// <summary>
    /// Sets the types the reader looks for. The flags' bits are the reader's type bits up to Aztec;
    /// the two custom Australia Post variants are read as Australia Post 4-state. No type set
    /// (None) lets the reader look for every type.
    /// </summary>
    public static void SetBarcodeTypesFromOITypes(this Reader reader, BarcodeTypeFlags barcode_types, ILogger logger)
    {
        if (barcode_types == BarcodeTypeFlags.None || barcode_types == BarcodeTypeFlags.TypeUnknown || (int)barcode_types < 0)
        {
            reader.BarcodeTypes = new BarcodeType[] { BarcodeType.UnknownBarcode };
            logger.LogDebug("Reading every barcode type");
            return;
        }

        var types = new List<BarcodeType>();
        long bits = (uint)(int)barcode_types;
        for (int bit = 0; bit <= 29; bit++)
        {
            if ((bits & (1L << bit)) != 0)
            {
                types.Add((BarcodeType)(1L << bit));
            }
        }

        if ((barcode_types & (BarcodeTypeFlags.TypeAustraliaPost4StateCustomDigits | BarcodeTypeFlags.TypeAustraliaPost4StateCustomAlpha)) != 0
            && !types.Contains(BarcodeType.AustralianPost4StateBarcode))
        {
            types.Add(BarcodeType.AustralianPost4StateBarcode);
        }

        reader.BarcodeTypes = types.ToArray();
        logger.LogDebug("Reading barcode types {types}", string.Join(", ", types));
    }

    private static readonly Dictionary<string, BarcodeTypeFlags> _renamed = new()
    {
        ["BarcodeTypeAustraliaPost4State"] = BarcodeTypeFlags.BarcodeTypeAustralia4State,
        ["BarcodeTypeCode39Extended"] = BarcodeTypeFlags.BarcodeTypeExtendedCode39,
        ["BarcodeTypeCode93Extended"] = BarcodeTypeFlags.BarcodeTypeExtendedCode93,
        ["BarcodeTypeQRCode"] = BarcodeTypeFlags.BarcodeTypeQrCode,
    };

    /// <summary>
    /// The configured flag for a barcode type found, by its name; unknown types give TypeUnknown.
    /// </summary>
    public static BarcodeTypeFlags BarcodeTypeFlagsFromBarcodeType(this BarcodeTypes barcode_type, ILogger logger)
    {
        string name = barcode_type.ToString();
        if (_renamed.TryGetValue(name, out var renamed))
            return renamed;
        if (Enum.TryParse<BarcodeTypeFlags>(name, out var flag))
            return flag;
        if (Enum.TryParse<BarcodeType>(name, out var reader_type) && (long)reader_type is > 0 and <= (1L << 29))
            return (BarcodeTypeFlags)(int)(long)reader_type;

        logger.LogDebug("No barcode type flag for {type}", name);
        return BarcodeTypeFlags.TypeUnknown;
    }
}
