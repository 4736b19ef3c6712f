/*
 * Processor settings for OCR with page clean-up, image and text-layer options. By default subject,
 * attachments and generated content are processed and a text layer is added, at Resolution 300,
 * ImageQuality 75 and one thread. RemoveBlank, Rotate, SkipText, Deskew, Optimization,
 * ImageCompression and text-layer debugging start false.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages
{
    public class OCRPreProcessingStage : StageProcessor
    {
        public bool RemoveBlank { get; set; }
        public bool Rotate { get; set; }
        public bool SkipText { get; set; }
        public bool ProcessSubject { get; set; } = true;
        public bool ProcessAttachments { get; set; } = true;
        public bool ProcessGenerated { get; set; } = true;
        public bool Deskew { get; set; }
        public bool Optimization { get; set; }
        public bool ImageCompression { get; set; }
        public int Resolution { get; set; } = 300;
        public bool AddTextLayer { get; set; } = true;
        public bool TextLayerDebugEnabled { get; set; }
        /// <summary>
        /// Decimal percentages with defaults of 99.9 and 97; the M suffix is needed because 99.9 is
        /// otherwise a double literal.
        /// </summary>
        public decimal BlankAreaWhitePercent { get; set; } = 99.9M;
        public decimal VerticalAreaPercent { get; set; } = 97;
        public decimal HorizontalAreaPercent { get; set; } = 97;
        public int ImageQuality { get; set; } = 75;
        public int MaxConcurrentThreads { get; set; } = 1;
    }
}
