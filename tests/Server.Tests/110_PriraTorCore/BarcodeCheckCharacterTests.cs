using Drarivan.BarcodeXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Barcodes;
using PriraTor.Core.Common;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// Barcode printing appends a check character to the value (ChecksumUtil) and keeps a template's style as a position
/// among the printable barcode types, drawn as the engine's type (BarcodeUtil).
/// </summary>
public class BarcodeCheckCharacterTests
{
    [Fact]
    public void Modulus_check_value_of_ten_or_more_is_one_base_36_character_that_validates()
    {
        // "1" under modulus 11: (11 - 1 mod 11) mod 11 = 10, written as 'A'.
        Assert.Equal('A', ChecksumUtil.GetChecksum(ChecksumValidationTypes.ModnChecksum, "1", 11, string.Empty));
        Assert.True(ChecksumUtil.ValidateStringUsingModnChecksum("1A", 11, string.Empty));
        Assert.Equal('3', ChecksumUtil.GetChecksum(ChecksumValidationTypes.LuhnChecksum, "7992739871", 0, string.Empty));
        Assert.Throws<ArgumentException>(() => ChecksumUtil.GetChecksum(ChecksumValidationTypes.NoChecksum, "1", 11, string.Empty));
    }

    [Fact]
    public void Template_style_is_a_position_among_the_printable_types_and_names_map_to_the_same_engine_type()
    {
        var supported = BarcodeUtil.GetSupportedBarcodes();
        Assert.Equal(Enum.GetValues<PrintableBarcodeType>().Length - 1, supported.Length);
        for (var style = 0; style < supported.Length; style++)
        {
            Assert.Equal((PrintableBarcodeType)style, supported[style].Type);
            Assert.Equal(supported[style].PegasusType, BarcodeUtil.IntegerToDrarivanBarcodeType(style));
            Assert.Equal(supported[style].PegasusType, BarcodeUtil.StringToDrarivanBarcodeType(supported[style].Name.ToUpperInvariant()));
        }
        // Narrow and wide Code 39 are one engine type; the style read back is the first of them.
        Assert.Equal(BarcodeType.Code39ExtendedBarcode, BarcodeUtil.IntegerToDrarivanBarcodeType((int)PrintableBarcodeType.Code39ExtendedWide));
        Assert.Equal((int)PrintableBarcodeType.Code39ExtendedNarrow, BarcodeUtil.DrarivanBarcodeTypeToInteger(BarcodeType.Code39ExtendedBarcode));
    }

    [Fact]
    public void First_character_the_type_does_not_allow_is_found()
    {
        var code39 = BarcodeUtil.GetBarcodeTypeDetails("Code 39 (Narrow)");
        Assert.Equal(3, BarcodeUtil.FindFirstInvalidCharacter("AB c", code39));
        Assert.Equal(-1, BarcodeUtil.FindFirstInvalidCharacter("AB-1 $", code39));
        Assert.Equal(-1, BarcodeUtil.FindFirstInvalidCharacter("anything", BarcodeUtil.GetBarcodeTypeDetails("PDF417")));
    }
}
