/*
 * Looks up scanner batches by id, or by name returning a read-only list of matches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro.Repositories;

internal interface IScannerBatchRepository
{
    Task<IReadOnlyList<ScannerBatch>> FindByName (string name);
    Task<ScannerBatch> GetById (string id);
}
