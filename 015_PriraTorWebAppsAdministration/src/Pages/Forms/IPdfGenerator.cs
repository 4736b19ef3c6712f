namespace PriraTor.WebApps.Administration.Pages.Forms;

/// <summary>
/// Interface for PDF generators.
/// </summary>
public interface IPdfGenerator: IGenerator {
    /// <summary>
    /// Gets a value indicating whether to include unmatched metadata.
    /// </summary>
    bool IncludeUnmatchedMetadata { get; }
    /// <summary>
    /// Gets the render field selection.
    /// </summary>
    IPdfRenderFieldSelection Selection { get; }
}

/// <summary>
/// Interface for PDF render field selection.
/// </summary>
public interface IPdfRenderFieldSelection {
    /// <summary>
    /// Gets the fields to include.
    /// </summary>
    IEnumerable<string> Include { get; }
    /// <summary>
    /// Gets the fields to exclude.
    /// </summary>
    IEnumerable<string> Exclude { get; }
}
