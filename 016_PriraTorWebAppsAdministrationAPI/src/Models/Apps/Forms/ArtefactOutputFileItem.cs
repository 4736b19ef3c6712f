namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

/// <summary>
/// Output item selected by its TypeId, which must match the case in OutputFileItemConverter.
/// </summary>
public sealed class ArtefactOutputFileItem : OutputFileItem
{
    public override string TypeId => "PriraTor.OutputItem.Artefact";

    /// <summary>
    /// Artefact keys.
    /// </summary>
    public string[] Artefacts { get; set; }

    /// <summary>
    /// If true, attachments will be saved in the output.
    /// </summary>
    public bool Attachments { get; set; }

    /// <summary>
    /// Tag Name of the Artefact in Header/Detail Output.
    /// </summary>
    public string AttachmentName { get; set; }

    /// <summary>
    /// Will populate Header and Detail Output with Artefact Metadata value for set Attachment TagName.
    /// </summary>
    public bool AttachmentMetadata { get; set; }
}
