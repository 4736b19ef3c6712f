/*
 * Writes one processed file to an output directory in a chosen format for a V2 processing run,
 * with its page, logger and context.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Domain;
using PriraTor.WebApps.Indexing.Processing.Processing;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.IO.Compression;
using PriraTor.WebApps.Common.Extensions;
using PriraTor.WebApps.Indexing.Queries;
using PriraTor.WebApps.Indexing.Utilities;
using Azure.Storage.Blobs.Models;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.AspNetCore.OutputCaching;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.ProcessItemV2;
using Microsoft.AspNetCore.StaticFiles;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2;

public interface IOutputFileGenerator
{
    /// <summary>
    /// After context, logger, format, directory path, file and page, every parameter is optional:
    /// the token defaults to none, naming and selection to null, and uniqueName and includeMetadata
    /// to true, so a bare call asks for both.
    /// </summary>
    Task Output(ProcessorStageV2Context context, ILogger logger, DirectoryOutputFormat outputFormat, string outputDirectoryPath, IFile file, IIndexingPage page, CancellationToken cancellationToken = default, UploadNamingSettings naming = null, OutputSelection selection = null, bool uniqueName = true, bool includeMetadata = true);
}
