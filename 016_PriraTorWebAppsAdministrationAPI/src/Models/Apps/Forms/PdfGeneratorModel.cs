/*
 * Holds the PDF generator options; the constant TypeId is the value GeneratedConverter matches to
 * deserialize JSON into this class.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

public sealed class PdfGeneratorModel : Artefacts.GeneratedArtefact
{
    public const string DefaultTypeId = "PriraTor.ArtefactGenerator.Pdf";
    public override string TypeId => DefaultTypeId;
    public bool AppendAttachments { get; set; }
    public bool AppendUnmatchedMetadata { get; set; }
    public string[] IncludeFields { get; set; }
    public string[] ExcludeFields { get; set; }
}
