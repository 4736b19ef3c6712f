/*
 * Holds the settings of one registration point on a template page: its zone, image clean-up
 * options, barcode and OCR recognition settings, colour dropout ranges, a data source and a list
 * of template shape strings. Every value is a settable property with a default, and only the four
 * edge properties are derived, all from Rectangle. DeepClone gives a copy that shares neither the
 * data source nor the shape list with the source.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    public sealed class KfiPointConfiguration
    {
        public KfiPointConfiguration DeepClone()
        {
            // Rectangle is a System.Drawing struct and the strings are immutable, so the field
            // copy already separates them. DataSource and TemplateShapeArray must be non-null,
            // since they are cloned and copied explicitly.
            var result = ( KfiPointConfiguration ) MemberwiseClone();
            result.DataSource = DataSource.DeepClone();
            result.TemplateShapeArray = TemplateShapeArray.ToList();

            return result;
        }

        public bool BarcodeIgnoreMissingCode39StartStop { get; set; }
        public bool Deskew { get; set; }
        public bool Despeckle { get; set; }
        public bool EnableOdbcLookup { get; set; }
        public bool EnhanceOcrLineDetection { get; set; }
        public bool Negate { get; set; }
        public bool RemoveLines { get; set; }
        public int BarcodeMaximumLength { get; set; }
        public int BarcodeMinimumLength { get; set; }
        /// <summary>
        /// Bottom, Left, Right and Top read Rectangle and cannot be set; for Rectangle(5, 8, 20,
        /// 10), Right is 25 and Bottom is 18.
        /// </summary>
        public int Bottom => Rectangle.Bottom;
        public int ColourBlueReplace { get; set; }
        public int ColourGreenReplace { get; set; }
        public int ColourRedReplace { get; set; }
        public int Left => Rectangle.Left;
        /// <summary>
        /// PosX and PosY are stored on their own and not tied to Rectangle, so changing one does
        /// not change the other.
        /// </summary>
        public int PosX { get; set; }
        public int PosY { get; set; }
        public int Right => Rectangle.Right;
        public int RegisteredShapeHeight { get; set; }
        public int RegisteredShapeWidth { get; set; }
        public int ResizeHorizontally { get; set; }
        public int ResizeVertically { get; set; }
        public int Top => Rectangle.Top;
        public bool SmoothObjects { get; set; }
        public bool ThickenLines { get; set; }
        public bool ThinLines { get; set; }
        public bool UseBarcodeMask { get; set; }
        public bool UseForRecognition { get; set; }
        public bool UseSearchTextAsRegex { get; set; }
        /// <summary>
        /// The barcode mask defaults to columns 1 through 255.
        /// </summary>
        public int BarcodeMaskEndingColumn { get; set; } = 255;
        public int BarcodeMaskStartingColumn { get; set; } = 1;
        public int BarcodeScanDistance { get; set; } = 5;
        /// <summary>
        /// Each colour channel defaults to a start of 1 and an end of 175, and each replace value
        /// to 0.
        /// </summary>
        public int ColourBlueEnd { get; set; } = 175;
        public int ColourBlueStart { get; set; } = 1;
        public int ColourGreenEnd { get; set; } = 175;
        public int ColourGreenStart { get; set; } = 1;
        public int ColourRedEnd { get; set; } = 175;
        public int ColourRedStart { get; set; } = 1;
        public int DespecklePixels { get; set; } = 1;
        public int MatchPercentageRequired { get; set; } = 100;
        public int MinimumShapeConfidence { get; set; } = 80;
        public int RemoveLinesCharacterRepairSize { get; set; } = -1;
        public int RemoveLinesLongerThan { get; set; } = 64;
        public int RemoveLinesMinimumAspectRatio { get; set; } = 10;
        public int RemoveLinesThinnerThan { get; set; } = 6;
        public int SearchAreaPercent { get; set; } = 400;
        public int ZoneRemoveLineMaxPixelGapWidth { get; set; } = 1;
        public string BarcodeModuloValue { get; set; } = string.Empty;
        public string BarcodeModuloWeightingMask { get; set; } = string.Empty;
        public string BarcodeStartsWith { get; set; } = string.Empty;
        public string FoundText { get; set; } = string.Empty;
        public string OcrLanguage { get; set; } = "English";
        public string OdbcSQLStatement { get; set; } = string.Empty;
        public string SearchText { get; set; } = string.Empty;
        public BarcodeTypeFlags BarcodeTypes { get; set; }
        public ColourDropoutTypes ColourDropoutType { get; set; }
        public DataSourceConnectionSettings DataSource { get; set; } = new DataSourceConnectionSettings();
        public Rectangle Rectangle { get; set; }
        public RecognitionPerformanceModes OcrPerformance { get; set; }
        public bool PointEnabled { get; set; } = true;
        public PointRotationTypes Rotation { get; set; }
        public RecognitionTypes RecognitionType { get; set; } = RecognitionTypes.OcrRecognition;
        public List<string> TemplateShapeArray { get; set; } = new List<string>();
    }
}
