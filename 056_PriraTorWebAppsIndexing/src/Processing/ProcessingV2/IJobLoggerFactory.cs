/*
 * V2 factory that gives an ILoggerProvider for a job Guid, with no level parameter.
 */
using PriraTor.WebApps.Common.Extensions;
using PriraTor.WebApps.Integrations.Abstractions.JobLogger;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2;

public interface IJobLoggerFactory
{
    ILoggerProvider ForJob(Guid jobId);
}
