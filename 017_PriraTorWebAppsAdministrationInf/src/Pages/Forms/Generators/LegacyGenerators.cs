using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.Generator;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Generators
{
    /// <summary>
    /// Presents a stored PDF artefact configuration as the PDF generator the forms output uses.
    /// </summary>
    public class LegacyPdfGenerator : PriraTor.WebApps.Administration.Pages.Forms.Generator.IPdfGenerator
    {
        public LegacyPdfGenerator(PdfArtefactConfiguration configuration)
        {
            Id = configuration.Id;
            IncludeUnmatchedMetadata = configuration.AppendUnmatchedMetadata;
            IncludeAppendices = configuration.AppendAttachments;
            Selection = new FieldSelection(configuration.IncludeFields ?? Array.Empty<string>(), configuration.ExcludeFields ?? Array.Empty<string>());
        }

        public Guid Id { get; }

        public bool IncludeUnmatchedMetadata { get; }

        // Whether the form's attachments are appended to the PDF (the form download, 089; 051's PDF strategy).
        public bool IncludeAppendices { get; }

        public PriraTor.WebApps.Administration.Pages.Forms.Generator.IPdfRenderFieldSelection Selection { get; }

        private sealed record FieldSelection(IEnumerable<string> Include, IEnumerable<string> Exclude)
            : PriraTor.WebApps.Administration.Pages.Forms.Generator.IPdfRenderFieldSelection;
    }

    /// <summary>
    /// Presents a stored HTML-template artefact configuration as the HTML PDF generator.
    /// </summary>
    public class LegacyPdfHtmlGenerator : IPdfHtmlGenerator
    {
        public LegacyPdfHtmlGenerator(PdfHtmlArtefactConfiguration configuration)
        {
            Id = configuration.Id;
            HtmlContent = configuration.HtmlContent;
        }

        public Guid Id { get; }

        public string HtmlContent { get; }
    }
}
