using System;
using System.Linq;

namespace PriraTor.Connectors.Laserfiche.Library
{
    /// <summary>How the repository's OCR engine reads the pages of an uploaded document.</summary>
    internal class OcrOptions
    {
        /// <summary>The names the upload settings list offers: the engine's own default, or one of its performance modes.</summary>
        public static readonly string[] OCR_OPTIONS = new[] { "Default" }.Concat(Enum.GetNames(typeof(OcrPerformance))).ToArray();

        public OcrPerformance Performance { get; set; } = OcrPerformance.Balanced;

        /// <summary>Whether the engine removes column layout.</summary>
        public bool Decolumnise { get; set; }

        /// <summary>The performance mode a settings name names; Default (or any other name) is Balanced.</summary>
        public static OcrPerformance PerformanceNameToEnum(string name) =>
            Enum.TryParse<OcrPerformance>(name, true, out var performance) ? performance : OcrPerformance.Balanced;
    }
}
