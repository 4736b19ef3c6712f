/*
 * Factory for Microsoft.Extensions.Logging providers bound to a job Guid, so a logger for one
 * pre-processing job can be built from its id and a minimum level.
 */
using PriraTor.WebApps.Common.Extensions;
using PriraTor.WebApps.FileManagement.Domain;
using PriraTor.WebApps.FileManagement.Domain.Folders.Files;
using PriraTor.WebApps.Indexing.Notifications;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;
using PriraTor.WebApps.Indexing.Processing.Processing;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.ReadModel.Items;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Services.Grouper;
using PriraTor.WebApps.Indexing.Utilities;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Integrations.Abstractions.JobLogger;
using PriraTor.WebApps.IntegrationServices.DomainServices;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util.Templates;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Streaming.Zip;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing;

public interface IJobLoggerFactory
{
    /// <summary>
    /// level defaults to LogLevel.Information. The ProcessingV2 namespace has an interface with
    /// this same name whose ForJob takes only the job id, so the imported namespace decides which
    /// one a type resolves to.
    /// </summary>
    ILoggerProvider ForJob(Guid jobId, LogLevel level = LogLevel.Information);
}
