namespace PriraTor.WebApps.Administration.Pages.Forms.Output;

/// <summary>
/// Interface for attachment output items.
/// </summary>
public interface IAttachmentOutputItem : IOutputItem {
    /// <summary>
    /// Gets the name.
    /// </summary>
    string Name { get; }
}
