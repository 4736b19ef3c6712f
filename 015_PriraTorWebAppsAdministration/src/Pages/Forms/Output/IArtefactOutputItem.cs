namespace PriraTor.WebApps.Administration.Pages.Forms.Output;

/// <summary>
/// Interface for artefact output items.
/// </summary>
public interface IArtefactOutputItem: IOutputItem {
    /// <summary>
    /// Gets the name.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the artefacts.
    /// </summary>
    IEnumerable<string> Artefacts { get; }

    /// <summary>
    /// Gets or sets a value indicating whether to include attachments.
    /// </summary>
    bool Attachments { get; set; }

    /// <summary>
    /// Gets or sets the attachment name.
    /// </summary>
    string AttachmentName { get; set; }

    /// <summary>
    /// Gets or sets the subject name.
    /// </summary>
    string SubjectName { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to include attachment metadata.
    /// </summary>
    bool AttachmentMetadata { get; set; }
}
