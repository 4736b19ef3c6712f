namespace PriraTor.WebApps.Administration.Pages.Forms.Output;

/// <summary>
/// Interface for bundle output items.
/// </summary>
public interface IBundleOutputItem : IOutputItem {
    /// <summary>
    /// Gets the bundle name.
    /// </summary>
    string Name { get; }
        
    /// <summary>
    /// Gets or sets the subject name.
    /// </summary>
    string SubjectName { get; set; }
        
    /// <summary>
    /// Gets or sets a value indicating whether to include attachments.
    /// </summary>
    bool IncludeAttachments { get; set; }
}
