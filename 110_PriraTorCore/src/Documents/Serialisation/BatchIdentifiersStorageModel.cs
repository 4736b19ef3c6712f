/*
 * Serialisable batch identifiers; all three strings must be set.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class BatchIdentifiersStorageModel
{
    public required string Prefix { get; init; }
    public required string IncrementingSuffix { get; init; }
    public required string ServerAllocatedId { get; init; }
}
