/*
 * Picks a render handler for an input document and runs it, producing page results with optional
 * separator pages. Handlers are registered by filename pattern, by extension, or as a fallback.
 * Lookup tries patterns first, then the extension, then the fallback, and finally a
 * NullRenderHandler, wrapping the chosen handler in a RenderCancellationHandler. When no
 * NextRenderHandler is set, RenderDocument installs the extension lookup there, so multi-stage
 * handlers can reach the other registered handlers for their intermediate files.
 */
using Drarivan.ImagXpressSdk;

using PriraTor.Collections;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.ImportRendering.Handlers;
using PriraTor.Core.IO;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.IO;

using Microsoft.Extensions.Logging;

using System.Drawing;
using System.Linq;

namespace PriraTor.Core.Documents.ImportRendering;

public class ImportRenderer
{
    /// <summary>
    /// Keyed by the entries of each handler's SupportedFileTypes, including the leading dot.
    /// </summary>
    private readonly CaseInsensitiveDictionary<IImportRenderHandler> _handlers;
    /// <summary>
    /// Searched in registration order; the first entry with any matching pattern wins.
    /// </summary>
    private readonly List<HandlerWithPattern> _handlersByPattern;
    private readonly ILogger _logger;
    /// <summary>
    /// Used when no extension matches; it stays null until one of the fallback registration methods
    /// runs.
    /// </summary>
    private IImportRenderHandler? _fallbackRenderHandler;

    public ImportRenderer(ILogger logger)
    {
        _logger = logger;
        _handlers = new CaseInsensitiveDictionary<IImportRenderHandler>();
        _handlersByPattern = new List<HandlerWithPattern>();
    }

    /// <summary>
    /// Returns this so registrations can be chained.
    /// </summary>
    public ImportRenderer RegisterHandler(IImportRenderHandler handler)
    {
        foreach (var extension in handler.SupportedFileTypes)
        {
            _handlers.Add(extension, handler);
        }

        return this;
    }

    public ImportRenderer RegisterPatternMatchingHandler(IImportRenderHandler handler, string[] patterns)
    {
        _handlersByPattern.Add(new HandlerWithPattern()
        {
            Handler = handler,
            Patterns = patterns
        });
        return this;
    }

    /// <summary>
    /// Reuses a handler already registered for the given extension, so the matching RegisterHandler
    /// call must come first or this throws.
    /// </summary>
    public ImportRenderer RegisterFallbackExistingHandler(string extension)
    {
        if (!_handlers.TryGetValue(extension, out _fallbackRenderHandler))
        {
            throw new Exception("Unable to register fallback handler as nothing is registered to support extension " + extension);
        }

        return this;
    }

    public ImportRenderer RegisterFallbackHandler(IImportRenderHandler handler)
    {
        _fallbackRenderHandler = handler;
        return this;
    }

    public ImportRenderPageResult[] RenderDocument(InputDocument source_document, ImportRenderOptions render_options, bool insert_separator_after_last_page, IItemProgressFactory item_progress_factory, CancellationToken cancellation_token)
    {
        try
        {
            // A pattern match takes priority over the extension, so a particular filename can go
            // to a different handler than other files of its type.
            var handler = RenderHandlerMatchingFileNamePattern(source_document.SourceFile.CurrentLocation);
            if (handler == null)
            {
                handler = RenderHandlerMatchingExtension(source_document.SourceFile.CurrentLocation);
            }

            // The output folder is created up front because handlers write their temp files into
            // it.
            Directory.CreateDirectory(render_options.TargetFolderPath);
            // This changes the caller's options object, so the lookup stays set on it for any
            // later call that reuses those options.
            if (render_options.NextRenderHandler == null)
            {
                // assume second stage uses another handler based on extension
                render_options.NextRenderHandler = RenderHandlerMatchingExtension;
            }

            // ToArray forces lazy handlers to finish inside this try, so their errors get the
            // handling below.
            var render_results = handler!.Render(
                source_path: source_document.SourceFile.CurrentLocation,
                render_options: render_options,
                item_progress_factory: item_progress_factory,
                cancellation_token: cancellation_token)
                .ToArray();

            // The flag goes on the last page only, and nothing is set when the handler returned no
            // pages.
            if (render_results.Any() & insert_separator_after_last_page)
            {
                render_results.Last().InsertSeparatorAfter = true;
            }

            return InsertAnySeparatorPages(render_results, render_options.TargetFolderPath).ToArray();
        }
        catch (Exception ex) when (ex is OperationCanceledException || ex is PageRenderOverLimitException)
        {
            // Cancellation and page-limit errors are logged only at information level and keep
            // their type.
            _logger.LogInformation(ex.Message);
            throw;
        }
        catch (ImportRenderException ex)
        {
            // Already logged further down, so it is only rewrapped with the original file name
            // instead of the working path.
            throw new ImportRenderException(source_document.SourceFile.SourceDetails.OriginalFileName, "Failed to render '" + source_document.SourceFile.SourceDetails.OriginalFileName + "'", ex);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            throw new ImportRenderException(source_document.SourceFile.SourceDetails.OriginalFileName, "Failed to render '" + source_document.SourceFile.SourceDetails.OriginalFileName + "'", ex);
        }
    }

    private IImportRenderHandler? RenderHandlerMatchingFileNamePattern(string file_path)
    {
        // Patterns are matched against the full current path; the handler's own SupportedFileTypes
        // play no part here.
        var handler = _handlersByPattern.FirstOrDefault(hp => hp.Patterns.Any(
            pattern => new Wildcard(pattern).MatchesFilename(file_path, true)))?.Handler;
        if (handler == null)
        {
            return null;
        }

        return new RenderCancellationHandler(handler);
    }

    private IImportRenderHandler? RenderHandlerMatchingExtension(string file_path)
    {
        // An unmatched extension, including a path without one, falls back to the registered
        // fallback or, when none is set, a new NullRenderHandler.
        if (!_handlers.TryGetValue(Path.GetExtension(file_path), out var handler))
        {
            handler = _fallbackRenderHandler ?? new NullRenderHandler(_logger);
        }

        if (handler == null)
        {
            return null;
        }

        return new RenderCancellationHandler(handler);
    }


    private IEnumerable<ImportRenderPageResult> InsertAnySeparatorPages(IEnumerable<ImportRenderPageResult> pages,
        string render_folder)
    {
        // Lazy creates the separator file only when the first separator is needed, and every later
        // separator page points at that same file.
        var separator_path = new Lazy<string>(() => GenerateSeparatorDocument(render_folder));

        foreach (var page in pages)
        {
            // The page is yielded before its separator, so the separator follows it in the output.
            yield return page;

            if (page.InsertSeparatorAfter)
            {
                yield return new ImportRenderPageResult()
                {
                    OutputFile = new FilePageReference(0, separator_path.Value),
                    IsGenerated = true

                };
            }
        }
    }

    private string GenerateSeparatorDocument(string render_folder)
    {
        // The blank separator goes into the render folder under a temp name.
        var separator_path = PathUtil.GenerateTempFilePath(render_folder, ".tif");

        var image_factory = new ImagXpressFactory(ExternalLicensingProxy.Instance);
        // Writes an A4 page at 100 dpi as TIFF through a newly created ImagXpress factory.
        new BlankPageWriter(image_factory, _logger).SaveBlankPage(separator_path, PaperSizes.A4, new Dpi(100), Color.Black, ImageXFormat.Tiff);

        return separator_path;
    }

    private class HandlerWithPattern
    {
        public required IImportRenderHandler Handler { get; init; }
        public required string[] Patterns { get; init; }
    }
}
