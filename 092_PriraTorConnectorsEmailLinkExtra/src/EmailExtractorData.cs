namespace PriraTor.Connectors.EmailLinkExtractor;

/// <summary>
/// Holds the decoded body and subject of a loaded email, as handed to the extractor selection in
/// EmailExtractorService.
/// </summary>
internal class EmailExtractorData
{
    /// <summary>
    /// Gets or sets the Body.
    /// </summary>
    public string Body { get; set; }

    /// <summary>
    /// Gets or sets the Subject.
    /// </summary>
    public string Subject { get; set; }
}
