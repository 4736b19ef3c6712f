/*
 * Adds the batch folder to a support zip under "Batch", unless the include-batch choice says no or
 * the folder does not exist; each skipped case is logged instead.
 */
using PriraTor.Core.Support;
using PriraTor.IO.Compression;
using Microsoft.Extensions.Logging;


namespace PriraTor.Desktop.Support;

/// <summary>
/// A <see cref="ISupportBundleResource"/> context that adds the batch folder, conditionally.
/// </summary>
internal sealed class SupportBundleBatchFolderResource : ISupportBundleResource
{
    private readonly IIncludeBatchHandler _includeBatchHandler;
    private readonly string _batchFolderPath;
    private readonly ILogger _logger;

    public SupportBundleBatchFolderResource(
            IIncludeBatchHandler include_batch_handler,
            string batch_folder_path,
            ILogger logger)
    {
        // All three dependencies are required, so a null fails at construction rather than later
        // inside AddTo.
        _includeBatchHandler = include_batch_handler ?? throw new ArgumentNullException(nameof(include_batch_handler));
        _batchFolderPath = batch_folder_path ?? throw new ArgumentNullException(nameof(batch_folder_path));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void AddTo(ZipArchive zip)
    {
        // The user's choice is checked first, so an excluded batch is never looked for on disk.
        if (!_includeBatchHandler.IncludeBatch)
        {
            _logger.LogInformation("User requested that the batch folder is not included");
        }
        else if (Directory.Exists(_batchFolderPath))
        {
            zip.AddFolder(_batchFolderPath, "Batch");
        }
        else
        {
            _logger.LogWarning("No log folder available to add to bundle");
        }
    }
}
