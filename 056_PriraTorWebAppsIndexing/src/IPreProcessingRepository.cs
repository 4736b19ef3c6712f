/*
 * Contract for pre-processing jobs: CreateJob makes a job for a processor and stage and returns
 * its Guid, Log appends messages to a job, and GetLog returns a job's log as a Stream.
 */
using PriraTor.WebApps.Common.Extensions;
using PriraTor.WebApps.Common.Infrastructure;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.FileProviders;

namespace PriraTor.WebApps.Indexing;

public interface IPreProcessingRepository
{
    Task<Guid> CreateJob(Guid processor, Guid stage);

    Task<bool> Log(Guid jobId, params string[] messages);

    Stream GetLog(Guid parse, bool checkLegacy = false);
}
