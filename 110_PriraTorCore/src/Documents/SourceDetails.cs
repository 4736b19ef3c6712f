/*
 * Five ISourceDetails implementations, one per kind of source, each giving a source location and
 * an original file name.
 */
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Documents;

namespace PriraTor.Core.Documents;

public class SourceDetailsExtracted : ISourceDetails
{
    public required string Name { get; init; }
    public required string SourceLocation { get; init; }
    /// <summary>
    /// Name is exposed as the original file name, only through the interface.
    /// </summary>
    string ISourceDetails.OriginalFileName => Name;
}

public class SourceDetailsFileSystem : ISourceDetails
{
    public required string OriginalLocation { get; init; }
    string ISourceDetails.SourceLocation => OriginalLocation;
    /// <summary>
    /// Derived from the path, e.g. "C:\in\scan.pdf" gives "scan.pdf".
    /// </summary>
    string ISourceDetails.OriginalFileName => Path.GetFileName(OriginalLocation);
}

public class SourceDetailsInsertedSeparator : ISourceDetails
{
    public required string SourceLocation { get; init; }
    /// <summary>
    /// Inserted separators have no original file, so the name is always empty.
    /// </summary>
    string ISourceDetails.OriginalFileName => string.Empty;
}

public class SourceDetailsIntegration : ISourceDetails
{
    public required IIntegrationDocumentReferences DocumentReferences { get; init; }
    public required string OriginalFileName { get; init; }
    public required string SourceLocation { get; init; }
}

public class SourceDetailsScan : ISourceDetails
{
    public required string SourceLocation { get; init; }
    /// <summary>
    /// Scans likewise report an empty original file name.
    /// </summary>
    string ISourceDetails.OriginalFileName => string.Empty;
}
