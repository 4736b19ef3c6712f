/*
 * Uploads a bundle's output items to a PriraTor Server target through a temporary staging
 * directory. Run creates a uniquely named folder under the system temp path and has the item
 * runner write each configured item into it. It then passes the files in that folder to the upload
 * facade, along with the configured target and route. A finally block deletes the folder
 * recursively whether the export or the upload succeeds or throws, and errors are logged and
 * rethrown to the caller.
 */
using System;
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Integrations.PriraTor;
using PriraTor.WebApps.Administration.Pages.Forms.Output;
using PriraTor.WebApps.Forms.Output.Items;
using Microsoft.Extensions.Logging;
using System.Linq;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Forms.Output.PriraTorServer;

internal class PriraTorServerOutputStrategy : IOutputStrategy<IPriraTorServerOutput>
{
    private readonly ILogger<PriraTorServerOutputStrategy> _logger;
    private readonly IPriraTorServerUploadFacade _uploadFacade;
    private readonly IFileSystem _filesystem;
    private readonly IOutputItemRunner _runnerFactory;

    public PriraTorServerOutputStrategy(IPriraTorServerUploadFacade uploadFacade, IFileSystem filesystem, IOutputItemRunner runnerFactory,
        ILogger<PriraTorServerOutputStrategy> logger)
    {
        _uploadFacade = uploadFacade;
        _filesystem = filesystem;
        _runnerFactory = runnerFactory;
        _logger = logger;
    }

    public async Task Run(IPriraTorServerOutput configuration, OutputStrategyContext context)
    {
        // The variable is declared outside the try so the finally block can see it. It stays null
        // if creating the folder throws, and cleanup is then skipped.
        IDirectoryInfo? tempDir = null;
            
        try
        {
            tempDir = createTemporaryDirectory();
            await exportFiles(tempDir, context, configuration);
            await uploadFiles(tempDir, configuration);
            _logger.LogDebug("Upload successful. Returning success result");
        }
        catch (Exception ex)
        {
            _logger.LogError("Error encountered outputting to PriraTor Server", ex);
            throw;
        }
        finally
        {
            _logger.LogDebug("Cleaning up temp directory");
            
            if (tempDir is not null && tempDir.Exists)
            {
                tempDir.Delete(true);
            }
        }
    }

    private async Task exportFiles(IDirectoryInfo tempDir, OutputStrategyContext context,
        IPriraTorServerOutput configuration)
    {
        _logger.LogDebug("Outputting files to {path}", tempDir.FullName);

        foreach (var item in configuration.Items)
        {
            _logger.LogDebug("Creating runner for {item}", item);
            await _runnerFactory.Run(tempDir, item, context.Bundle, CancellationToken.None);
        }

        _logger.LogDebug("Finished outputs");
    }

    private async Task uploadFiles(IDirectoryInfo tempDir, IPriraTorServerOutput configuration)
    {
        _logger.LogDebug("Attempting to upload files in directory {path}", tempDir);
        // GetFiles is enumerated here for the count and again for the upload.
        _logger.LogDebug("Number of files to upload {count}", tempDir.GetFiles().Count());

        // TargetId must have a value here, or the ! access throws. A missing RouteId becomes
        // Guid.Empty, while RouteName is passed through as it is. GetFiles lists only the files
        // directly in the temp directory, so items written into subfolders are not part of the
        // upload.
        await _uploadFacade.Upload(configuration.TargetId!.Value, new TargetRoute
        {
            Id = configuration.RouteId ?? Guid.Empty,
            Name = configuration.RouteName
        }, tempDir.GetFiles(), CancellationToken.None);
    }

    private IDirectoryInfo createTemporaryDirectory()
    {
        _logger.LogDebug("Creating temporary directory for accumulating files for upload to PriraTor Server");

        // A fresh GUID in "D" format, 32 hex digits split by hyphens, gives every run its own
        // folder, so separate runs never stage files in the same place.
        var temp = _filesystem.Path.Combine(_filesystem.Path.GetTempPath(), System.Guid.NewGuid().ToString("D"));
        var tempDir = _filesystem.DirectoryInfo.FromDirectoryName(temp);
        tempDir.Create();

        _logger.LogDebug("Created temporary directory {path}", tempDir.FullName);

        return tempDir;
    }
}
