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

        private const string CODE39_CHARACTERS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
        private const string DIGITS = "0123456789";

        private static string AsciiRange(int first, int last) =>
            new string(Enumerable.Range(first, last - first + 1).Select(c => (char)c).ToArray());

        private static PrintableBarcode Printable(PrintableBarcodeType type, string name, string description, string validation, string allowed) =>
            new() { Type = type, Name = name, Description = description, PegasusType = ToBarcodeType(type), ValidationString = validation, AllowedCharacters = allowed };

        /// <summary>
        /// The printable barcode types, one per <see cref="PrintableBarcodeType"/> (Unknown aside) in its order, so a
        /// template's BarcodeStyle is a position in this list. An empty AllowedCharacters allows any character.
        /// </summary>
        public static PrintableBarcode[] GetSupportedBarcodes() =>
        [
            Printable(PrintableBarcodeType.Code39Narrow, "Code 39 (Narrow)", "Code 39, narrow bars", @"^[0-9A-Z\-\. \$/\+%]+$", CODE39_CHARACTERS),
            Printable(PrintableBarcodeType.Code39ExtendedNarrow, "Code 39 Extended (Narrow)", "Code 39 full ASCII, narrow bars", @"^[\x00-\x7F]+$", AsciiRange(0, 127)),
            Printable(PrintableBarcodeType.Code39Wide, "Code 39 (Wide)", "Code 39, wide bars", @"^[0-9A-Z\-\. \$/\+%]+$", CODE39_CHARACTERS),
            Printable(PrintableBarcodeType.Code39ExtendedWide, "Code 39 Extended (Wide)", "Code 39 full ASCII, wide bars", @"^[\x00-\x7F]+$", AsciiRange(0, 127)),
            Printable(PrintableBarcodeType.Industry2of5, "Industry 2 of 5", "Industrial 2 of 5 (digits)", @"^[0-9]+$", DIGITS),
            Printable(PrintableBarcodeType.Interleaved2of5, "Interleaved 2 of 5", "Interleaved 2 of 5 (an even number of digits)", @"^([0-9]{2})+$", DIGITS),
            Printable(PrintableBarcodeType.CodabarRationalized, "Codabar (Rationalized)", "Codabar, optional A-D start and stop characters", @"^[A-Da-d]?[0-9\-\$:/\.\+]+[A-Da-d]?$", DIGITS + "-$:/.+ABCDabcd"),
            Printable(PrintableBarcodeType.Code128A, "Code 128A", "Code 128 set A (upper case and control characters)", @"^[\x00-\x5F]+$", AsciiRange(0, 95)),
            Printable(PrintableBarcodeType.Code128B, "Code 128B", "Code 128 set B (upper and lower case)", @"^[\x20-\x7F]+$", AsciiRange(32, 127)),
            Printable(PrintableBarcodeType.Code128C, "Code 128C", "Code 128 set C (pairs of digits)", @"^([0-9]{2})+$", DIGITS),
            Printable(PrintableBarcodeType.Code128, "Code 128", "Code 128 (set chosen from the value)", @"^[\x00-\x7F]+$", AsciiRange(0, 127)),
            Printable(PrintableBarcodeType.UpcA, "UPC-A", "UPC-A (11 digits, or 12 with the check digit)", @"^[0-9]{11,12}$", DIGITS),
            Printable(PrintableBarcodeType.UpcE, "UPC-E", "UPC-E (6 to 8 digits)", @"^[0-9]{6,8}$", DIGITS),
            Printable(PrintableBarcodeType.Ean8, "EAN-8", "EAN-8 (7 digits, or 8 with the check digit)", @"^[0-9]{7,8}$", DIGITS),
            Printable(PrintableBarcodeType.Ean13, "EAN-13", "EAN-13 (12 digits, or 13 with the check digit)", @"^[0-9]{12,13}$", DIGITS),
            Printable(PrintableBarcodeType.Ean128, "EAN-128", "EAN/UCC-128", @"^[\x00-\x7F]+$", AsciiRange(0, 127)),
            Printable(PrintableBarcodeType.Code93, "Code 93", "Code 93", @"^[0-9A-Z\-\. \$/\+%]+$", CODE39_CHARACTERS),
            Printable(PrintableBarcodeType.Code93Extended, "Code 93 Extended", "Code 93 full ASCII", @"^[\x00-\x7F]+$", AsciiRange(0, 127)),
            Printable(PrintableBarcodeType.PatchCode, "Patch Code", "Patch code (1, 2, 3, 4, 6 or T)", @"^[12346T]$", "12346T"),
            Printable(PrintableBarcodeType.Pdf417, "PDF417", "PDF417 (2D)", @"^.+$", string.Empty),
            Printable(PrintableBarcodeType.DataMatrix, "DataMatrix", "DataMatrix (2D)", @"^.+$", string.Empty),
        ];

        public static string[] GetBarcodeNamesFromBarcodeTypeDetailsArray(PrintableBarcode[] barcodes) =>
            barcodes.Select(b => b.Name).ToArray();

        /// <summary>The printable barcode of this name (case ignored), or null.</summary>
        public static PrintableBarcode? GetBarcodeTypeDetails(string barcode_name) =>
            GetSupportedBarcodes().FirstOrDefault(b => string.Equals(b.Name, barcode_name, StringComparison.CurrentCultureIgnoreCase));

        /// <summary>The first printable barcode the engine draws as this type, or null.</summary>
        public static PrintableBarcode? GetBarcodeTypeDetails(BarcodeType barcode_type) =>
            GetSupportedBarcodes().FirstOrDefault(b => b.PegasusType == barcode_type);

        /// <summary>
        /// The position of the first character of <paramref name="value"/> that the barcode type does not allow, or -1
        /// when all are allowed (or the type is unknown, or allows any character).
        /// </summary>
        public static int FindFirstInvalidCharacter(string value, PrintableBarcode? barcode)
        {
            if (barcode is null || string.IsNullOrEmpty(barcode.AllowedCharacters) || string.IsNullOrEmpty(value))
            {
                return -1;
            }
            for (var i = 0; i < value.Length; i++)
            {
                if (barcode.AllowedCharacters.IndexOf(value[i]) < 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>A stored barcode style (a position in <see cref="PrintableBarcodeType"/>) as the engine's type.</summary>
        public static BarcodeType IntegerToDrarivanBarcodeType(int barcode_style) =>
            ToBarcodeType(Enum.IsDefined(typeof(PrintableBarcodeType), barcode_style) ? (PrintableBarcodeType)barcode_style : PrintableBarcodeType.Unknown);

        /// <summary>
        /// A barcode style given by name (a printable barcode's name, a <see cref="PrintableBarcodeType"/> name or the
        /// engine's type name, case ignored) as the engine's type; Code 39 when none matches.
        /// </summary>
        public static BarcodeType StringToDrarivanBarcodeType(string barcode_style)
        {
            var details = GetBarcodeTypeDetails(barcode_style ?? string.Empty);
            if (details is not null)
            {
                return details.PegasusType;
            }
            if (Enum.TryParse<PrintableBarcodeType>(barcode_style, true, out var printable_type))
            {
                return ToBarcodeType(printable_type);
            }
            return Enum.TryParse<BarcodeType>(barcode_style, true, out var barcode_type) ? barcode_type : ToBarcodeType(PrintableBarcodeType.Unknown);
        }

        /// <summary>The barcode style (position in <see cref="PrintableBarcodeType"/>) of the engine's type, or -1.</summary>
        public static int DrarivanBarcodeTypeToInteger(BarcodeType barcode_type) =>
            GetBarcodeTypeDetails(barcode_type) is { } details ? (int)details.Type : -1;

        /// <summary>
        /// The printed size, in pixels of the printer, of a barcode image: a positive percentage of the page's print
        /// width sets its width (height kept in proportion); else the image's own size. Sets the printer to pixel units.
        /// </summary>
        public static System.Drawing.Size ApplyBarcodeAutoSizing(Drarivan.PrintProSdk.Printer printer, System.Drawing.Image barcode_image, decimal percent_width_of_page, ILogger logger)
        {
            printer.PrintUnits = Drarivan.PrintProSdk.PrintingUnit.Pixel;
            if (percent_width_of_page <= 0 || barcode_image.Width <= 0)
            {
                return barcode_image.Size;
            }
            var width = (int)Math.Round((decimal)printer.PrintWidth * percent_width_of_page / 100m);
            var height = (int)Math.Round((decimal)barcode_image.Height * width / barcode_image.Width);
            logger.LogDebug("Barcode sized to {percent}% of the page width: {width} x {height}", percent_width_of_page, width, height);
            return new System.Drawing.Size(width, height);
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
