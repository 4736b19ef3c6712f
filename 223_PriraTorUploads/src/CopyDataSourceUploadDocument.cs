/*
 * Copies a document into a folder whose path is built by expanding placeholders, creating that
 * folder first and overwriting any same-named file there. Blank inputs skip the copy and still
 * return success, while any exception is logged and rethrown instead of becoming a failed Result.
 */
using System;
using System.IO;
using PriraTor.Placeholders;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Uploads;

public sealed class CopyDataSourceUploadDocument
{
    public CopyDataSourceUploadDocument(ILogger logger)
    {
        _logger = logger;
    }

    public Result ToTargetFolder(string document_path,
        string copy_to_path, PlaceholderReplacer placeholder_replacer)
    {
        try
        {
            if (!string.IsNullOrWhiteSpace(document_path) && !string.IsNullOrWhiteSpace(copy_to_path))
            {
                _logger.LogInformation("Building 'Copy To' path");
                var copy_path = placeholder_replacer.Replace(copy_to_path);

                _logger.LogInformation($"Making directory '{copy_path}'");
                Directory.CreateDirectory(copy_path);

                // Only the source's file name is kept, so a document at a/b/report.pdf copied to
                // folder X lands at X/report.pdf.
                var copy_filename = Path.Combine(copy_path, Path.GetFileName(document_path));

                _logger.LogInformation($"Copying '{document_path}' to '{copy_path}'");
                File.Copy(document_path, copy_filename, true);
                _logger.LogInformation("Copy complete");
            }

            return Result.Ok();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            throw;
        }
    }

    private readonly ILogger _logger;
}
