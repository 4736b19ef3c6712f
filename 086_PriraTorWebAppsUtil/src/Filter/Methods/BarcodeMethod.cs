/*
 * Renders text as a barcode image with Aspose.BarCode and returns it as a PNG data URI string.
 * Execute reads the text, an optional symbology name and an optional resolution. These come from
 * the input and args, or from args alone when there is no input. It defaults to PDF417 at 96,
 * widens PDF417 as the text grows, writes the image to memory and base64-encodes it.
 */
using Aspose.BarCode.Generation;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System;
using System.IO;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class BarcodeMethod : IFilterMethod
    {
        private readonly ILog _logger = LogProvider.For<BarcodeMethod>();

        public string Name => "barcode";

        public async Task<IFilterData?> Execute(IFilterData? input = null, params IFilterData?[] args)
        {
            string value = string.Empty;
            string symbology = string.Empty;
            float resolution = 96f;
            SymbologyEncodeType type = EncodeTypes.Pdf417;

            // With an input, args hold the symbology and then the resolution; without one, args[0]
            // is the text and the other two shift up by one.
            if (input != null)
            {
                value = parsePrimitive(input);
                if (args.Length > 0)
                {
                    symbology = parsePrimitive(args[0]);
                }

                if (args.Length > 1)
                {
                    // float.TryParse writes 0 on failure, so unreadable resolution text leaves 0
                    // rather than 96.
                    float.TryParse(parsePrimitive(args[1]), out resolution);
                }
            }
            else
            {
                value = parsePrimitive(args[0]);
                if (args.Length > 1)
                {
                    symbology = parsePrimitive(args[1]);
                }

                if (args.Length > 2)
                {
                    float.TryParse(parsePrimitive(args[2]), out resolution);
                }
            }


            if (!string.IsNullOrEmpty(symbology))
            {
                // The symbology is looked up by name through EncodeTypes.TryParse with an
                // "Index:-1;Name:" prefix; only a successful parse replaces the PDF417 default.
                if (EncodeTypes.TryParse("Index:-1;Name:" + symbology, out var encType))
                {
                    type = encType as SymbologyEncodeType;
                }
            }

            // Checksums are always enabled, and the human-readable text under the symbol is
            // hidden.
            var barcode = new BarcodeGenerator(type)
            {
                CodeText = value,
                Parameters =
                {
                    Barcode =
                    {
                        IsChecksumEnabled = EnableChecksum.Yes,
                        CodeTextParameters =
                        {
                            Location = CodeLocation.None
                        }
                    },
                    Resolution = resolution
                }
            };
            // The column count steps up with text length: 40 characters use 3 columns, 100 use 6,
            // 200 use 9, and 300 or more use 14.
            if (Equals(barcode.BarcodeType, EncodeTypes.Pdf417))
            {
                if (value.Length < 50)
                {
                    barcode.Parameters.Barcode.Pdf417.Columns = 3;
                }
                else if (value.Length < 150)
                {
                    barcode.Parameters.Barcode.Pdf417.Columns = 6;
                }
                else if (value.Length < 300)
                {
                    barcode.Parameters.Barcode.Pdf417.Columns = 9;
                }
                else
                {
                    barcode.Parameters.Barcode.Pdf417.Columns = 14;
                }
            }

            using (var mem = new MemoryStream())
            {
                try
                {
                    barcode.Save(mem, BarCodeImageFormat.Png);
                }
                catch (Exception e)
                {
                    // Generation failures are logged and rethrown, so the caller still receives
                    // the exception.
                    _logger.Error(e, "Unable to generate barcode");
                    throw;
                }

                mem.Position = 0;
                // The bytes become a data URI that can serve directly as an image source.
                var base64 = "data:image/png;charset=utf-8;base64," + Convert.ToBase64String(mem.ToArray());

                return new FilterPrimitive<string>("barcode", base64);
            }
        }

        /// <summary>
        /// Turns string, object, decimal and float primitives into text, with numbers formatted by
        /// the current culture. Matching is on the concrete FilterPrimitive class, so any other
        /// type, int and double included, becomes an empty string.
        /// </summary>
        private string parsePrimitive(IFilterData input)
        {
            switch (input)
            {
                case FilterPrimitive<object> objectFilterPrimitive:
                    return objectFilterPrimitive.Value?.ToString();
                case FilterPrimitive<string> stringFilter:
                    return stringFilter.Value;
                case FilterPrimitive<decimal> decimalFilter:
                    return decimalFilter.Value.ToString();
                case FilterPrimitive<float> floatFilter:
                    return floatFilter.Value.ToString();
            }
            return string.Empty;
        }
    }
}
