using PriraTor.WebApps.Administration.API.Models.Shared.Templates;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms.Artefacts;

/// <summary>
/// A PDF rendered from HTML: the HTML given inline or taken from an HTML template.
/// </summary>
public sealed class PdfHtmlGeneratorModel : GeneratedArtefact
{
    public const string DefaultTypeId = "PriraTor.ArtefactGenerator.PdfHtml";
    public override string TypeId => DefaultTypeId;
    public string? HtmlContent { get; set; }
    public HtmlContentTypeModel ContentType { get; set; }
    public Guid? HtmlTemplateId { get; set; }
}
