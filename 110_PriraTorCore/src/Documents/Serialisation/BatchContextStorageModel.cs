/*
 * Serialisable wrapper holding a batch storage model, which must be set.
 */
namespace PriraTor.Core.Documents.Serialisation;

public class BatchContextStorageModel
{
    public required BatchStorageModel Batch { get; init; }
}
