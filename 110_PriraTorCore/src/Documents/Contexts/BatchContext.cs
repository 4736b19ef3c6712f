/*
 * Holds the state for one batch: the batch itself, the repository (required when the object is
 * created), KFI properties keyed by Guid, and KFI user variables.
 */
using PriraTor.Core.Data.Sqlite.Documents;
using PriraTor.Kfis;
using PriraTor.Kfis.Documents.Models;

namespace PriraTor.Core.Documents.Contexts;

public class BatchContext
{
    public Batch? Batch { get; set; }

    public required IBatchRepository BatchRepository { get; init; }

    public Dictionary<Guid, BatchPropertiesForKfi> BatchPropertiesForKfi { get; set; } = [];

    public KfiBatchVariables KfiUserVariables { get; set; } = new();
}
