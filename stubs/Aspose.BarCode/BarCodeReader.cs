// Stand-in for Aspose.BarCode (paid, not served for use here): the barcode reader that 056's split
// pre-processing stages run over a page image. Decoding is handed on to ZXing.Net; PNG images are read
// with BigGustave. Only the members the callers use are kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ZXing;
using ZXing.Common;

namespace Aspose.BarCode.BarCodeRecognition
{
    public class BaseDecodeType
    {
        internal BaseDecodeType(string typeName, params BarcodeFormat[] formats)
        {
            TypeName = typeName;
            Formats = formats;
        }

        public string TypeName { get; }

        internal BarcodeFormat[] Formats { get; }

        public override string ToString() => TypeName;
    }

    public class SingleDecodeType : BaseDecodeType
    {
        internal SingleDecodeType(string typeName, params BarcodeFormat[] formats) : base(typeName, formats)
        {
        }
    }

    public static class DecodeType
    {
        public static readonly SingleDecodeType AllSupportedTypes = new SingleDecodeType("AllSupportedTypes");
        public static readonly SingleDecodeType Code128 = new SingleDecodeType("Code128", BarcodeFormat.CODE_128);
        public static readonly SingleDecodeType Code39 = new SingleDecodeType("Code39", BarcodeFormat.CODE_39);
        public static readonly SingleDecodeType Code39Standard = new SingleDecodeType("Code39Standard", BarcodeFormat.CODE_39);
        public static readonly SingleDecodeType Code93 = new SingleDecodeType("Code93", BarcodeFormat.CODE_93);
        public static readonly SingleDecodeType Codabar = new SingleDecodeType("Codabar", BarcodeFormat.CODABAR);
        public static readonly SingleDecodeType EAN13 = new SingleDecodeType("EAN13", BarcodeFormat.EAN_13);
        public static readonly SingleDecodeType EAN8 = new SingleDecodeType("EAN8", BarcodeFormat.EAN_8);
        public static readonly SingleDecodeType UPCA = new SingleDecodeType("UPCA", BarcodeFormat.UPC_A);
        public static readonly SingleDecodeType UPCE = new SingleDecodeType("UPCE", BarcodeFormat.UPC_E);
        public static readonly SingleDecodeType Interleaved2of5 = new SingleDecodeType("Interleaved2of5", BarcodeFormat.ITF);
        public static readonly SingleDecodeType QR = new SingleDecodeType("QR", BarcodeFormat.QR_CODE);
        public static readonly SingleDecodeType DataMatrix = new SingleDecodeType("DataMatrix", BarcodeFormat.DATA_MATRIX);
        public static readonly SingleDecodeType Pdf417 = new SingleDecodeType("Pdf417", BarcodeFormat.PDF_417);
        public static readonly SingleDecodeType Aztec = new SingleDecodeType("Aztec", BarcodeFormat.AZTEC);

        /// <summary>Finds a type by its name, ignoring case ("QR", "Code128", ...).</summary>
        public static bool TryParse(string typeName, out SingleDecodeType type)
        {
            type = typeof(DecodeType).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => string.Equals(f.Name, typeName?.Trim(), StringComparison.OrdinalIgnoreCase))
                .Select(f => (SingleDecodeType)f.GetValue(null))
                .FirstOrDefault();
            return type != null;
        }
    }

    public enum BarcodeQualityMode
    {
        Low,
        Normal,
        High
    }

    public class QualitySettings
    {
        public BarcodeQualityMode BarcodeQuality { get; set; } = BarcodeQualityMode.Normal;
    }

    public enum BarCodeConfidence
    {
        None = 0,
        Moderate = 80,
        Strong = 100
    }

    public class BarCodeRegionParameters
    {
        internal BarCodeRegionParameters(Aspose.Drawing.Point[] points)
        {
            Points = points;
        }

        /// <summary>The corners (or end points, for a linear symbol) found, in pixels of the image read.</summary>
        public Aspose.Drawing.Point[] Points { get; }
    }

    public class BarCodeResult
    {
        internal BarCodeResult(Result result)
        {
            CodeText = result.Text;
            CodeTypeName = result.BarcodeFormat.ToString();
            Region = new BarCodeRegionParameters((result.ResultPoints ?? Array.Empty<ResultPoint>())
                .Select(p => new Aspose.Drawing.Point((int)Math.Round(p.X), (int)Math.Round(p.Y))).ToArray());
        }

        public string CodeText { get; }
        public string CodeTypeName { get; }
        /// <summary>A symbol read with its check data is certain; ZXing reports no others.</summary>
        public BarCodeConfidence Confidence => BarCodeConfidence.Strong;
        public BarCodeRegionParameters Region { get; }
    }

    public class RecognitionAbortedException : Exception
    {
        public RecognitionAbortedException(string message) : base(message)
        {
        }
    }

    /// <summary>Reads the barcodes of the given types (all types when none is given) from a PNG image.</summary>
    public class BarCodeReader : IDisposable
    {
        private readonly byte[] _rgb;
        private readonly int _width;
        private readonly int _height;
        private readonly BaseDecodeType _type;

        public BarCodeReader(Aspose.Drawing.Bitmap image, BaseDecodeType type)
        {
            _width = image.Width;
            _height = image.Height;
            _rgb = image.Rgb;
            _type = type;
        }

        /// <summary>
        /// Only PNG data is decoded here, through BigGustave. Aspose.BarCode also reads other
        /// raster formats from a stream, such as BMP, JPEG and TIFF.
        /// </summary>
        public BarCodeReader(Stream image, BaseDecodeType type)
        {
            var png = BigGustave.Png.Open(image);
            _width = png.Width;
            _height = png.Height;
            _rgb = new byte[_width * _height * 3];
            for (int y = 0; y < _height; y++)
                for (int x = 0; x < _width; x++)
                {
                    var p = png.GetPixel(x, y);
                    var i = (y * _width + x) * 3;
                    _rgb[i] = p.R;
                    _rgb[i + 1] = p.G;
                    _rgb[i + 2] = p.B;
                }
            _type = type;
        }

        /// <summary>Milliseconds a read may take before it is aborted (0: no limit).</summary>
        public int Timeout { get; set; }

        public QualitySettings QualitySettings { get; } = new QualitySettings();

        public BarCodeResult[] ReadBarCodes()
        {
            var reader = new BarcodeReaderGeneric
            {
                Options = new DecodingOptions
                {
                    TryHarder = QualitySettings.BarcodeQuality != BarcodeQualityMode.Low,
                    PossibleFormats = _type == null || _type.Formats.Length == 0 ? null : _type.Formats.ToList()
                }
            };
            var read = Task.Run(() => reader.DecodeMultiple(new RGBLuminanceSource(_rgb, _width, _height, RGBLuminanceSource.BitmapFormat.RGB24)));
            if (Timeout > 0 && !read.Wait(Timeout))
                throw new RecognitionAbortedException($"Recognition took longer than {Timeout} ms.");
            return (read.Result ?? Array.Empty<Result>()).Select(r => new BarCodeResult(r)).ToArray();
        }

        public void Dispose()
        {
        }
    }
}
