// Written for the build (not shipped): builds the options of a printed barcode from its print template,
// and draws it with the barcode engine's writer (the audit stamp in MarkupUtil merges it onto the page).
using Drarivan.BarcodeXpressSdk;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Barcodes
{
    public static class BarcodeUtil
    {
        /// <summary>
        /// The folder the barcode and coversheet pictures are saved in: "Pictures" in the common data folder (where the
        /// annotation tools look for pictures too).
        /// </summary>
        public static string PicturesPath(Common.AppContext app_context) => System.IO.Path.Combine(app_context.CommonDataFolder, "Pictures");

        /// <summary>
        /// The next suffix after <paramref name="suffix"/>: its trailing number plus one, kept as wide as it was
        /// ("0009" gives "0010", "A12" gives "A13"); a suffix with no trailing number gets "1" added.
        /// </summary>
        public static string IncrementBarcodeSuffix(string? suffix)
        {
            suffix ??= string.Empty;
            int digits_start = suffix.Length;
            while (digits_start > 0 && char.IsDigit(suffix[digits_start - 1]))
            {
                digits_start--;
            }
            if (digits_start == suffix.Length)
            {
                return suffix + "1";
            }
            var digits = suffix.Substring(digits_start);
            var next = (System.Numerics.BigInteger.Parse(digits) + 1).ToString();
            return suffix.Substring(0, digits_start) + next.PadLeft(digits.Length, '0');
        }

        /// <summary>
        /// The template's BarcodeStyle is the position of the barcode in PrintableBarcodeType.
        /// </summary>
        public static CreateBarcodeOptions CreateOptionsFromBarcode(BarcodePrintTemplateConfiguration template, string barcode_value)
        {
            var printable_type = Enum.IsDefined(typeof(PrintableBarcodeType), template.BarcodeStyle)
                ? (PrintableBarcodeType)template.BarcodeStyle
                : PrintableBarcodeType.Unknown;

            return new CreateBarcodeOptions
            {
                Value = barcode_value ?? string.Empty,
                Type = ToBarcodeType(printable_type),
                FontSize = template.BarcodeTextFontSize,
                ValueGap = template.BarcodeValueGap,
                Height = template.BarcodeHeight,
                BarSize = template.BarcodeBarsize,
                Header = template.BarcodeDescription,
                Width2D = template.Width2D,
                Columns2D = template.Columns2D,
                Rows2D = template.Rows2D,
                ErrorCorrection2D = template.ErrorCorrection2D,
            };
        }

        /// <summary>
        /// Draws the barcode at the options' target resolution; false (with nothing drawn) when the
        /// writer cannot.
        /// </summary>
        public static bool CreateBarcode(BarcodeXpress barcode_xpress, CreateBarcodeOptions options, out IntPtr barcode_source, out string barcode_text, ILogger logger)
        {
            barcode_source = IntPtr.Zero;
            barcode_text = options.Value;
            try
            {
                barcode_source = barcode_xpress.writer.CreateBitmap(options.Type, options.Value, options.ScaleHorizontal(options.BarSize),
                    options.ScaleVertical(options.Height), options.ScaleVertical(options.ValueGap), options.ScaleVertical(options.FontSize), options.Header);
                return barcode_source != IntPtr.Zero;
            }
            catch (Exception ex)
            {
                logger.LogWarning("Unable to create the {type} barcode '{value}': {message}", options.Type, options.Value, ex.Message);
                return false;
            }
        }

        private static BarcodeType ToBarcodeType(PrintableBarcodeType type) => type switch
        {
            PrintableBarcodeType.Code39ExtendedNarrow or PrintableBarcodeType.Code39ExtendedWide => BarcodeType.Code39ExtendedBarcode,
            PrintableBarcodeType.Industry2of5 => BarcodeType.Industry2of5Barcode,
            PrintableBarcodeType.Interleaved2of5 => BarcodeType.Interleaved2of5Barcode,
            PrintableBarcodeType.CodabarRationalized => BarcodeType.CodabarBarcode,
            PrintableBarcodeType.Code128A or PrintableBarcodeType.Code128B or PrintableBarcodeType.Code128C or PrintableBarcodeType.Code128 => BarcodeType.Code128Barcode,
            PrintableBarcodeType.UpcA => BarcodeType.UPCABarcode,
            PrintableBarcodeType.UpcE => BarcodeType.UPCEBarcode,
            PrintableBarcodeType.Ean8 => BarcodeType.EAN8Barcode,
            PrintableBarcodeType.Ean13 => BarcodeType.EAN13Barcode,
            PrintableBarcodeType.Ean128 => BarcodeType.EAN128Barcode,
            PrintableBarcodeType.Code93 => BarcodeType.Code93Barcode,
            PrintableBarcodeType.Code93Extended => BarcodeType.Code93ExtendedBarcode,
            PrintableBarcodeType.PatchCode => BarcodeType.PatchCodeBarcode,
            PrintableBarcodeType.Pdf417 => BarcodeType.PDF417Barcode,
            PrintableBarcodeType.DataMatrix => BarcodeType.DataMatrixBarcode,
            _ => BarcodeType.Code39Barcode,
        };
    }
}
