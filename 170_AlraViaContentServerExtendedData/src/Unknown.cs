/*
 * Carries raw unclassified text as a parsed value; Value must be set at creation.
 */
namespace AlraVia.ContentServer.ExtendedData;

public class Unknown
{
    public required string Value { get; init; }
}
