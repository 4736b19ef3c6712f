/*
 * Describes one output file by its path, page count and size.
 */
namespace PriraTor.Core.Jobs.Output;

public class OutputFileInfo
{
    public required string Path { get; init; }
    public required int PageCount { get; init; }
    public required long FileSize { get; init; }
}
