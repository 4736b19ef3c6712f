/*
 * Groups the settings handed to JobOutputCore.GenerateOutputs: output folder, original or markup
 * output, imported-file fallback, naming handler, skip flags, page-number offset and PDF metadata.
 */
using PriraTor.Core.Jobs;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Kfis.Models;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class OutputDocumentOptions
    {
        public string BaseOutputFolder { get; set; }

        public DocumentOutputTypes OutputType { get; set; }

        public OutputImportedFileFallbackAction OutputImportedFileFallbackAction { get; set; }

        /// <summary>
        /// The managers in this document never set this, the skip flags, the offset or the
        /// metadata, so these keep their default values.
        /// </summary>
        public NameDocumentDelegate NameDocumentHandler { get; set; }

        public bool SkipDiscardPages { get; set; }

        public bool SkipMarkup { get; set; }

        public int MarkupPageNumberOffset { get; set; }

        public PdfMetadata PdfDocumentProperties { get; set; }
    }
}
