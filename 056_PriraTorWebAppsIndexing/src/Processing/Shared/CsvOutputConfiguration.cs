namespace PriraTor.WebApps.Indexing.Processing.Shared;

/// <summary>
/// Configuration for CSV output.
/// </summary>
public class CsvOutputConfiguration
{
    /// <summary>
    /// Gets or sets the field configuration as key/value pairs.
    /// </summary>
    public List<KeyValuePair<string, string>> FieldConfiguration { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether a header row is written.
    /// </summary>
    public bool IncludeHeader { get; set; } = true;
}
