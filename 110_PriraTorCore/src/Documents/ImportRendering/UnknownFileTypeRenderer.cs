/*
 * Renders a file of unknown type by copying it to temp files with guessed extensions and letting
 * ImportRenderer pick a handler for each copy. If the header reveals a type, only that extension
 * is tried; otherwise a fixed list is tried in order. Pages from the first attempt that does not
 * throw are returned, and null when every attempt fails.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;

using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering;

public class UnknownFileTypeRenderer
{
    private readonly ILogger _logger;

    public UnknownFileTypeRenderer(ILogger logger)
    {
        _logger = logger;
    }

    public IFilePageReference[]? RenderDocument(string file_path, ImportRenderer renderer, ImportRenderOptions render_options, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token)
    {
        var file_type_extension = FileTypeDetector.ExtensionFromHeader(file_path);
        var render_paths = new List<string>();
        if (!string.IsNullOrEmpty(file_type_extension))
        {
            _logger.LogInformation($"Detected file type '{file_type_extension}'");
            // The copy goes to the application temp folder, not the render target folder.
            render_paths.Add(PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, file_type_extension));
        }
        else
        {
            _logger.LogInformation($"Unable to detect file type - attempting test renders instead");
            // Order matters: the first extension whose render does not throw is used.
            var possible_ext = new[] { ".doc", ".xls", ".docx", ".xlsx", ".tif", ".pdf", ".jpg", ".gif", ".png", ".bmp", ".rtf", ".eml", ".jp2" };
            render_paths = possible_ext.Select(ext => PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, ext)).ToList();
        }

        // One InputDocument is reused across attempts; only its current location changes, while
        // the original path stays in the source details.
        var document = new InputDocument()
        {
            SourceFile = SourceFile.CreateNew(
                        source_details: new SourceDetailsFileSystem() { OriginalLocation = file_path },
                        source: FileSources.FileSystem,
                        file_size: FileUtil.GetFileSize(file_path),
                        created_datetime: FileUtil.GetCreationDateTime(file_path))
        };

        foreach (var temp_path in render_paths)
        {
            try
            {
                // Overwrite is allowed so an existing file at the temp path does not stop the
                // attempt.
                File.Copy(file_path, temp_path, true);
                document.SourceFile.CurrentLocation = temp_path;

                // No separator is requested here, and any exception from this render moves on to
                // the next extension.
                var rendered_page_paths = renderer
                    .RenderDocument(document, render_options, false, item_progress_factory, cancellation_token)
                    .Select(rr => rr.OutputFile).ToArray();

                if (rendered_page_paths != null)
                {
                    _logger.LogInformation($"Render successful using file type '{Path.GetExtension(temp_path)}'");
                    return rendered_page_paths;
                }
            }
            catch (Exception)
            {
                // The failed attempt's temp copy is removed before the next extension is tried.
                FileDeleter.Instance.Delete(temp_path);
            }
        }

        return null;
    }
}
