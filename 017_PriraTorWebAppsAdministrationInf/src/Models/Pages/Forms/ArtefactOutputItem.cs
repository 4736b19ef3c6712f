/*
 * Output item holding artefact names, attachment settings and a subject name; TypeId always
 * returns the Name constant rather than stored data.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputItems;

public class ArtefactOutputItem : OutputItem
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputItem.Artefact";

    public string[] Artefacts { get; set; }

    public bool Attachments { get; set; }
    
    public string AttachmentName { get; set; }

    public string SubjectName { get; set; }

    public BoolAsString AttachmentMetadata { get; set; }
}
