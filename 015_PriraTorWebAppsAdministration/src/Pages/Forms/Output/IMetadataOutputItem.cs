using PriraTor.WebApps.Administration.Metadata.Formats;

namespace PriraTor.WebApps.Administration.Pages.Forms.Output;

/// <summary>
/// Interface for metadata output items.
/// </summary>
public interface IMetadataOutputItem : IOutputItem {
    /// <summary>
    /// Gets the file name.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the format.
    /// </summary>
    IMetadataFormat? Format { get; }
}
