/*
 * Declares a factory that builds a logging provider for one import, given its configuration and
 * indexing page.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;
using Microsoft.Extensions.Logging;
using Serilog.Core;
using Serilog.Events;
using Serilog.Sinks.AzureBlobStorage;
using Serilog.Sinks.File;

namespace PriraTor.WebApps.Indexing.Import.Logger;

public interface IImportLoggerFactory
{
    /// <summary>
    /// Callers that omit the level get Information.
    /// </summary>
    ILoggerProvider ForImport(IImportConfiguration importConfiguration, IIndexingPage page, LogLevel level = LogLevel.Information);
}
