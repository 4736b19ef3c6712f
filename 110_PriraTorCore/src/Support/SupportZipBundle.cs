/*
 * Creates the support zip at the given path, creating its folder first if needed. Each resource
 * then adds its content in list order. The using block disposes the archive even if a resource
 * throws, and a failing resource stops the resources after it from being added.
 */
using PriraTor.IO.Compression;
using PriraTor.IO;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Support;

public sealed class SupportZipBundle
{
    private readonly IReadOnlyList<ISupportBundleResource> _resources;
    private readonly ILogger _logger;

    public SupportZipBundle(IReadOnlyList<ISupportBundleResource> resources, ILogger logger)
    {
        _resources = resources ?? throw new ArgumentNullException(nameof(resources));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public void Create(string zip_path)
    {
        if (string.IsNullOrWhiteSpace(zip_path))
        {
            throw new ArgumentException("zip_path is null or just whitespace", nameof(zip_path));
        }
        _logger.LogInformation("Creating bundle " + zip_path);
        Directory.CreateDirectory(Path.GetDirectoryName(zip_path));
        using (var zip = new ZipArchive(zip_path, ZipArchiveMode.Create))
        {
            foreach (var resource in _resources)
            {
                resource.AddTo(zip);
            }
        }
    }
}
