/*
 * Implements ITempFilePathGenerator by delegating each call to FileSystemUtil with the logger
 * given at construction.
 */
using PriraTor.Pdf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.IO;

internal class TempFilePathGenerator : ITempFilePathGenerator
{
    private readonly ILogger _logger;

    public TempFilePathGenerator(ILogger logger)
    {
        _logger = logger;
    }

    public string Generate(string extension)
    {
        return FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(extension, _logger);
    }
}
