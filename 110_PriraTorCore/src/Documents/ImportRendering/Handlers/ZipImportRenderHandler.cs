/*
 * Imports a zip archive by extracting its entries and rendering each one through the handler that
 * render_options picks for it. An optional summary page listing the archive's file names is
 * rendered first. Then each entry whose sanitised name passes the filters and exclusions is
 * extracted to the target folder and rendered, and the zip is appended to each page's source
 * chain. The page groups are marked with separators or document ends according to SeparationType
 * and flattened in order. Render is not an iterator, so all work runs on the call, and failures
 * are wrapped as ImportRenderException except cancellation and page-limit errors.
 */
using PriraTor.Configuration.Models;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.IO.Compression;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.ImportRendering.Handlers;

public class ZipImportRenderHandler : IImportRenderHandler
{
    public ZipImportRenderHandler(ZipImportRenderOptions options, ILogger logger)
    {
        _options = options;
        _logger = logger;
    }

    public string[] SupportedFileTypes { get; } = [".zip"];

    public string[] SupportedMimeTypes { get; } = ["application/zip"];

    public IEnumerable<ImportRenderPageResult> Render(string source_path, ImportRenderOptions render_options,
        Abstractions.Progress.IItemProgressFactory item_progress_factory,
        CancellationToken cancellation_token)
    {
        try
        {
            _logger.LogInformation($"Opening zip archive: {System.IO.Path.GetFileName(source_path)}");

            // Holds one array of pages per rendered input, in archive order, so the separation
            // flags can later be set on each file's last page.
            List<ImportRenderPageResult[]> files_to_import = [];

            using (var zip_file = new ZipArchive(source_path, ZipArchiveMode.Read))
            {
                _logger.LogInformation($"File count = {zip_file.FileEntries.Count()}");

                if (_options.GenerateSummaryPage)
                {
                    // The listing is written as UTF-8 text, one file name per line, and rendered
                    // by the handler render_options chooses for the .txt path.
                    string archive_file_listing = string.Join(System.Environment.NewLine, zip_file.FileNames);

                    string listing_path = PathUtil.GenerateTempFilePath(render_options.TargetFolderPath, "txt");

                    _logger.LogInformation($"Generating summary page '{listing_path}'");

                    File.WriteAllText(listing_path, archive_file_listing, System.Text.Encoding.UTF8);

                    IImportRenderHandler import_render_handler = render_options.NextRenderHandler(listing_path);

                    files_to_import.Add(import_render_handler.Render(listing_path, render_options, item_progress_factory, cancellation_token)
                        .Select(r =>
                        {
                            // The summary page's chain gets the zip as its outer source but,
                            // unlike extracted entries, is not marked as extracted.
                            r.SourceDocumentChain.Add(new ImportRenderSource
                            {
                                SourceDocument = new FilePageReference(0, source_path),
                            });
                            return r;
                        }).ToArray());
                }

                // Patterns are joined with | for the Wildcard matcher; null arrays count as empty.
                var filter = string.Join("|", _options.ExtractionFilters ?? []);
                var exclusions = string.Join("|", _options.ExtractionExclusions ?? []);

                var extraction_filter_set = !string.IsNullOrEmpty(filter);
                _logger.LogInformation("Zip archive filter: " + (extraction_filter_set ? filter : "(none)"));

                if (!string.IsNullOrEmpty(exclusions))
                    _logger.LogInformation("Zip archive exclusions: " + exclusions);

                var invalid_character_replacer = new InvalidCharacters(_logger);

                foreach (var entry in zip_file.FileEntries)
                {
                    // Entry names are stripped of invalid filename characters before they are
                    // filtered, logged and recorded.
                    string entry_name = invalid_character_replacer.RemoveFromFilename(entry.Name);

                    // apply the configured file types after any exclusions
                    if (Wildcard.MatchesFilenameAndNotExclusions(entry_name, filter, exclusions, true))
                    {
                        // The temp path keeps only the entry's extension; the entry name survives
                        // only in NameUsedInsideContainer.
                        string full_path = PathUtil.GenerateTempFilePath(render_options.TargetFolderPath, System.IO.Path.GetExtension(entry_name));

                        _logger.LogInformation($"Saving entry '{entry_name}' to '{full_path}'");

                        zip_file.ExtractFileEntry(entry, full_path);
                    
                        try
                        {
                            IImportRenderHandler import_render_handler = render_options.NextRenderHandler(full_path);

                            // ToArray runs any lazy nested render now, inside this try, rather
                            // than later when the caller enumerates the result.
                            files_to_import.Add(import_render_handler.Render(full_path, render_options, item_progress_factory, cancellation_token)
                                .Select(r => AddExtractedSource(r, entry_name))
                                .ToArray());
                        }
                        catch (Exception ex) when (ex is OperationCanceledException or PageRenderOverLimitException)
                        {
                            // Cancellation and page-limit errors pass through unwrapped, so
                            // callers can still handle them by type.
                            throw;
                        }
                        catch (Exception ex)
                        {
                            var error_message = $"Failed to render extracted document '{entry_name}' ('{full_path}') extracted from '{source_path}'";
                            // An ImportRenderException from the nested handler is logged as a
                            // warning message only, other errors with full details; both are
                            // rethrown wrapped with this archive's path.
                            if (ex is ImportRenderException)
                                _logger.LogWarning(error_message);
                            else
                                _logger.LogError("{ex}", ex);
                            throw new ImportRenderException(source_path, error_message, ex);
                        }
                    }
                    else
                    {
                        _logger.LogInformation($"Skipping zip entry: {entry.Name}");
                    }
                }
            }

            // Files that make-up a single document
            if (files_to_import.Any() && _options.SeparationType == CombineFileActions.File)
            {
                // File mode: every group except the last flags its final page with
                // InsertSeparatorAfter. With three extracted files, the last pages of the first
                // two are flagged, and a lone group gets no flag. The summary page, when
                // generated, counts as the first group.
                foreach (var lastpage in files_to_import.Take(files_to_import.Count - 1))
                {
                    lastpage.Last().InsertSeparatorAfter = true;
                }
            }
            // One file per document
            else if (files_to_import.Any() && _options.SeparationType == CombineFileActions.Document)
            {
                // Document mode does the same with MarksEndOfDocument, so each group ends its own
                // document.
                foreach (var lastpage in files_to_import.Take(files_to_import.Count - 1))
                {
                    lastpage.Last().MarksEndOfDocument = true;
                }
            }

            return files_to_import.SelectMany(d => d);
        }
        catch (Exception ex) when (ex is ImportRenderException or OperationCanceledException or PageRenderOverLimitException)
        {
            // ImportRenderExceptions raised above, including wrapped entry failures, are not
            // wrapped a second time.
            throw;
        }
        catch (Exception ex)
        {
            // Other failures, such as opening or extracting the archive, are logged and wrapped
            // with the archive path.
            _logger.LogError("{ex}", ex);
            throw new ImportRenderException(source_path, $"Failed to render '{source_path}'", ex);
        }

        // The chain's current last entry is marked as extracted, with its name inside the archive,
        // before the zip itself is appended as the next outer source.
        ImportRenderPageResult AddExtractedSource(ImportRenderPageResult render_result, string entry_name)
        {
            render_result.SourceDocumentChain.Last().IsExtracted = true;
            render_result.SourceDocumentChain.Last().NameUsedInsideContainer = entry_name;
            render_result.SourceDocumentChain.Add(new ImportRenderSource
            {
                SourceDocument = new FilePageReference(0, source_path),
            });
            return render_result;
        }
    }

    private readonly ZipImportRenderOptions _options;
    private readonly ILogger _logger;
}

/// <summary>
/// Settings read by ZipImportRenderHandler; Render treats null filter or exclusion arrays as empty
/// despite the required modifier.
/// </summary>
public class ZipImportRenderOptions
{
    /// <summary>
    /// Only import zip entries that match these filters.
    /// </summary>
    public required string[] ExtractionFilters { get; init; }

    /// <summary>
    /// Do not import zip entries that match these filters.
    /// </summary>
    public required string[] ExtractionExclusions { get; init; }

    /// <summary>
    /// Generate a summary page containing the list of zipped files
    /// </summary>
    public required bool GenerateSummaryPage { get; init; }

    /// <summary>
    /// Defines how imported documents should be declared:
    /// - File: a single document including all pages across extracted documents.
    /// - Document: one document for each file extracted from the zip.
    /// </summary>
    public required CombineFileActions SeparationType { get; init; }
}
