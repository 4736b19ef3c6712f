/*
 * Copies a job's log into a stream the caller supplies; the bool result comes back asynchronously.
 */
using PriraTor.WebApps.Common.Extensions;
using PriraTor.WebApps.Indexing.ReadModel.Items;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2;

public interface IJobLogRepository
{
    Task<bool> GetLog(Guid jobId, Stream target);
}
