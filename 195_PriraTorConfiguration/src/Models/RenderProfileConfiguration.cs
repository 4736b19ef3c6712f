/*
 * Holds the settings for rendering input to images: paper size and orientation, resolution ranges
 * for images and imported PDFs, which attachments and email parts to include, and a command to
 * run. DeepClone is a plain memberwise copy. The string, number and boolean properties end up
 * independent, while any reference-typed property would stay shared with the source.
 */
namespace PriraTor.Configuration.Models
{
    public sealed class RenderProfileConfiguration
    {
        public decimal CustomPaperHeight { get; set; } = 0M;
        public decimal CustomPaperWidth { get; set; } = 0M;
        public string DocumentAttachmentFilter { get; set; } = string.Empty;
        public string DocumentAttachmentExclusions { get; set; } = string.Empty;
        public string DrawingLayoutName { get; set; } = string.Empty;
        public string FileNameFilter { get; set; } = string.Empty;
        public string ImageAttachmentFilter { get; set; } = string.Empty;
        public int ImageResolutionMax { get; set; } = 600;
        public int ImageResolutionMin { get; set; }
        /// <summary>
        /// Kept as display text rather than an enum, so the default must match the literal "Auto
        /// Detect" exactly.
        /// </summary>
        public string ImportPdfColourConversion { get; set; } = "Auto Detect";
        public bool IncludeAttachedDocuments { get; set; } = true;
        public bool IncludeAttachedImages { get; set; } = true;
        public IncludeBodyModes IncludeEmailBody { get; set; } = IncludeBodyModes.PrependBody;
        public bool IncludeEmailHeader { get; set; } = true;
        public bool IncludeZipSummary { get; set; } = false;
        public CombineFileActions CombineAttachmentsAction { get; set; } = CombineFileActions.WithSeparatorPages;
        public string OutputFilePath { get; set; } = string.Empty;
        public string PaperSize { get; set; } = "A4";
        /// <summary>
        /// The minimum defaults to 0 and the maximum to 300, lower than the 600 default for
        /// ImageResolutionMax.
        /// </summary>
        public int PdfImportResolutionMin { get; set; }
        public int PdfImportResolutionMax { get; set; } = 300;
        public int Resolution { get; set; } = 200;
        public string RunCommand { get; set; } = string.Empty;
        public bool Landscape { get; set; } = false;
        public bool RemoveOfficeDocumentTrackingChanges { get; set; } = false;
        public RenderTypes RenderType { get; set; }

        public RenderProfileConfiguration DeepClone()
        {
            return (RenderProfileConfiguration)MemberwiseClone();
        }
    }
}
