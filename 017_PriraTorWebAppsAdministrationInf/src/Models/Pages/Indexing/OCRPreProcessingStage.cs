/*
 * Pre-processing settings for OCR, with defaults covering which content kinds to process,
 * resolution, page cleanup and output options.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class OCRPreProcessingStage : StageProcessor
    {
        public bool ProcessSubject { get; set; } = true;

        public bool ProcessAttachments { get; set; } = true;

        public bool ProcessGenerated { get; set; } = true;

        public int Resolution { get; set; } = 300;

        public bool RemoveBlank { get; set; } = false;

        public bool Rotate { get; set; } = false;

        public bool SkipText { get; set; } = false;

        public bool AddTextLayer { get; set; } = true;

        /// <summary>
        /// Decimal literals hold 99.9 and 97 exactly, with none of the binary rounding a double
        /// would add.
        /// </summary>
        public decimal BlankAreaWhitePercent { get; set; } = 99.9M;

        public decimal VerticalAreaPercent { get; set; } = 97;

        public decimal HorizontalAreaPercent { get; set; } = 97;

        public bool Deskew { get; set; } = false;

        public bool Optimization { get; set; } = false;

        public bool ImageCompression { get; set; } = false;

        /// <summary>
        /// Stored as an int defaulting to 75; no range is enforced here.
        /// </summary>
        public int ImageQuality { get; set; } = 75;
    }
}
