/*
 * Adds one file to the support zip, checking whether the file exists at the moment the zip is
 * built. If it does not, an informational message naming the description is logged. All three
 * constructor arguments are required, and a null throws ArgumentNullException.
 */
using PriraTor.IO.Compression;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Support;

public sealed class SupportBundleFileResource : ISupportBundleResource
{
    private readonly string _filePath;
    private readonly string _description;
    private readonly ILogger _logger;

    public SupportBundleFileResource(string file_path, string description, ILogger logger)
    {
        _filePath = file_path ?? throw new ArgumentNullException(nameof(file_path));
        _description = description ?? throw new ArgumentNullException(nameof(description));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void AddTo(ZipArchive zip)
    {
        if (File.Exists(_filePath))
        {
            zip.AddFile(_filePath);
        }
        else
        {
            _logger.LogInformation("No {description} file available to add to bundle", _description);
        }
    }
}
