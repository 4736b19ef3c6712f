/*
 * Records one import error: its description and when it occurred, with its UTC offset.
 */
namespace PriraTor.Core.Documents.Contexts;

public class ImportFolderError
{
    public required string Description { get; init; }

    public required DateTimeOffset Occurred { get; init; }
}
