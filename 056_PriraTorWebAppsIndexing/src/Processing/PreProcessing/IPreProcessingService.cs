/*
 * Entry point that resumes a pre-processing job with a data stream, optionally naming it and
 * attaching metadata, and returns a Guid.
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
using PriraTor.WebApps.IntegrationServices.DomainServices;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util.Templates;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using ICSharpCode.SharpZipLib.Zip;
using PriraTor.WebApps.Common.Infrastructure;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using MediatR;
using PriraTor.WebApps.Indexing.Services.Grouper.Blob;
using PriraTor.WebApps.Indexing.Services.Grouper.Files;
using Azure.Storage.Blobs.Models;
using PriraTor.WebApps.Metadata;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing;

public interface IPreProcessingService
{
    /// <summary>
    /// Only jobId and data are required: name and metadata arrive as null when omitted, and the
    /// default token is CancellationToken.None, which never signals.
    /// </summary>
    Task<Guid> Resume(Guid jobId, Stream data, string name = null, IMetadataCollection metadata = null, CancellationToken cancellationToken = default(CancellationToken));
}
