using PriraTor.Integrations.UI.BrowseWindow;

namespace PriraTor.Connectors.DocuShare.Flex.Client.Actions;

/// <summary>
/// Settings for an object query lookup, filled with init-only values so one loaded configuration
/// stays unchanged while the lookup runs.
/// </summary>
internal record ObjectQueryLookupSettings
{
    /// <summary>
    /// Lookup dialog configuration
    /// </summary>
    public IBrowseWindowSettings BrowseWindowSettings { get; init; }

    /// <summary>
    /// Root folder in which to search
    /// </summary>
    public string RootFolder { get; init; }

    /// <summary>
    /// Query to lookup
    /// </summary>
    public string LookupQuery { get; init; }

    /// <summary>
    /// Format to return [Handle, ...]
    /// </summary>
    public string ReturnFormat { get; init; }
}
