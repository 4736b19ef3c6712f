/*
 * Settings for producing a document's output: a required base output folder, the output type, a
 * fallback for imported files, an optional naming callback, flags to skip discarded pages and
 * markup, and optional PDF metadata.
 */
using PriraTor.Kfis.Models;

namespace PriraTor.Desktop.Jobs.Output
{
    internal class OutputDocumentOptions
    {
        public required string BaseOutputFolder { get; set; }

        public DocumentOutputTypes OutputType { get; set; }

        public OutputImportedFileFallbackAction OutputImportedFileFallbackAction { get; set; }

        public NameDocumentDelegate? NameDocumentHandler { get; init; }

        public bool SkipDiscardPages { get; set; }

        public bool SkipMarkup { get; set; }

        public int MarkupPageNumberOffset { get; set; }

        public PdfMetadata? PdfDocumentProperties { get; set; }
    }
}
