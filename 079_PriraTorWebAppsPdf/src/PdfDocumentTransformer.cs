/*
 * Runs every page of a fixed document through a list of page filters and writes the result
 * incrementally to an output stream. ExecuteAsync opens the save, snapshots the pages and hands
 * them to ProcessPagesAsync, which here handles one page at a time. For each page it builds a page
 * context, runs the filters, then applies their decisions to the document and saves the page. The
 * parallel subclass reuses the same three steps with its own scheduling.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Imaging;
using Microsoft.Extensions.Logging;
using Mivoza.Pdf;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Graphics;

namespace PriraTor.WebApps.Pdf
{
    internal class PdfDocumentTransformer
    {
        private readonly PdfFixedDocument _document;
        private readonly TiffImageToPdfImageConverter _imageConverter;
        private readonly IReadOnlyList<IPageFilter> _filters;
        private readonly PdfOutputOptions _options;
        private protected readonly ILogger _logger;

        public PdfDocumentTransformer(PdfFixedDocument document, IReadOnlyList<IPageFilter> filters,
            PdfOutputOptions options, ILogger logger)
        {
            _document = document;
            _filters = filters;
            // Built once and shared by every page context.
            _imageConverter = createTiffImageConverter(options, logger);
            _options = options;
            _logger = logger;
        }

        private static TiffImageToPdfImageConverter createTiffImageConverter(PdfOutputOptions options,
            ILogger logger)
        {
            // ImageCompression picks JPEG, otherwise lossless LZW; the quality value is set in
            // both cases.
            var imageFormat = options.ImageCompression
                ? Imaging.ColourImageFormats.Jpeg
                : Imaging.ColourImageFormats.Lzw;
            var imageOptions = new Imaging.ColourImageOptions
            {
                Format = imageFormat,
                JpegQuality = options.ImageQuality
            };

            var imageConverter = new TiffImageToPdfImageConverter(imageOptions, logger);
            return imageConverter;
        }

        public async Task ExecuteAsync(Stream outputStream, CancellationToken cancellationToken)
        {
            _logger.LogDebug("Begin saving PDF document to temp stream");
            _document.BeginSave(outputStream);
            
            // Snapshot taken before processing, because CompletePage removes and inserts pages in
            // the live collection; each reference keeps its original index.
            var sourcePages = _document.Pages
                .Select((p, i) => new SourcePageReference(p, i))
                .ToArray();
            await ProcessPagesAsync(sourcePages, cancellationToken).ConfigureAwait(false);

            _logger.LogDebug("End saving PDF document to output stream");
            // Must follow processing, since pages are saved one by one between BeginSave and
            // EndSave.
            _document.EndSave();
        }

        /// <summary>
        /// Sequential default: each page's context is disposed after its page is saved.
        /// </summary>
        protected virtual async Task ProcessPagesAsync(IReadOnlyList<SourcePageReference> sourcePages, CancellationToken cancellationToken)
        {
            foreach (var pageReference in sourcePages)
            {
                cancellationToken.ThrowIfCancellationRequested();

                using var pageContext = CreatePageContext(pageReference);

                await TransformPageAsync(pageContext).ConfigureAwait(false);
                CompletePage(pageReference, pageContext);
            }
        }

        protected PageFilterContext CreatePageContext(SourcePageReference pageReference)
        {
            // The same accessor goes to the rasteriser and to the context, so both share one view
            // of the current page.
            var accessor = new PdfPageAccessor(pageReference.Page);
            var rasteriser = new PdfToTiffPageRenderer(accessor, _logger,
                new Dpi(_options.RasterResolution.Width, _options.RasterResolution.Height));
            var cachedRasteriser = new PdfPageTiffRasteriserWithCache(rasteriser);
            return new PageFilterContext(accessor, pageReference.Index, _imageConverter, cachedRasteriser, _logger);
        }

        protected async Task TransformPageAsync(PageFilterContext pageContext)
        {
            // The scope attaches the page number to every log entry written while the filters run.
            using var pageScope = _logger.BeginScope(new { PageNumber = pageContext.Number });
            _logger.LogInformation("Processing page #{PageNumber}", pageContext.Number);
            
            var pageStopwatch = Stopwatch.StartNew();
            try
            {
                foreach (var pageFilter in _filters)
                {
                    if (_logger.IsEnabled(LogLevel.Trace))
                    {
                        _logger.LogTrace("Executing filter {filterType} on page #{PageNumber}",
                            pageFilter.GetType(), pageContext.Number);
                    }

                    var filterStopwatch = Stopwatch.StartNew();
                    await pageFilter.ExecuteAsync(pageContext).ConfigureAwait(false);
                    filterStopwatch.Stop();

                    if (_logger.IsEnabled(LogLevel.Trace))
                    {
                        _logger.LogInformation("Took {elapsed} to complete filter {filterType} on page #{PageNumber}",
                            filterStopwatch.Elapsed, pageFilter.GetType(), pageContext.Number);
                    }

                    // A filter ends the chain by completing the page or marking it for deletion;
                    // later filters never see that page.
                    if (pageContext.IsCompleted)
                    {
                        _logger.LogDebug("Page #{PageNumber} was completed, skipping remaining filters", pageContext.Number);
                        break;
                    }

                    if (pageContext.MarkedForDeletion)
                    {
                        _logger.LogDebug("Removing page #{PageNumber} and skipping remaining filters", pageContext.Number);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Filter failures are logged and swallowed, so the page still reaches CompletePage
                // with whatever changes the filters made before the failure.
                _logger.LogWarning("Transform pdf page #{pageNumber} failed. Ex={ex}",
                    pageContext.Number, ex);
            }
            finally
            {
                pageStopwatch.Stop();
                _logger.LogDebug("Page #{pageNumber} took {elapsed} to transform",
                    pageContext.Number, pageStopwatch.Elapsed);
            }
        }


        protected void CompletePage(SourcePageReference sourcePage, PageFilterContext pageContext)
        {
            _logger.LogInformation("Completing page #{Number}", sourcePage.Number);
            // Deleted pages are removed from the document and never saved.
            if (pageContext.MarkedForDeletion)
            {
                _document.Pages.Remove(sourcePage.Page);
                return;
            }

            // Looked up now because earlier deletions shift positions: if source page 3 (index 2)
            // follows one deleted page, it sits at index 1.
            var pageIndex = _document.Pages.IndexOf(sourcePage.Page);
            // A replaced page takes the source page's slot, so page order is kept.
            if (!ReferenceEquals(sourcePage.Page, pageContext.Page))
            {
                _document.Pages.RemoveAt(pageIndex);
                _document.Pages.Insert(pageIndex, pageContext.Page);
            }

            _logger.LogDebug("Saving PDF page #{PageNumber} to output stream at page index {OutputIndex}",
                pageContext.Number, pageIndex);
            pageContext.Page.Save();
        }
    }
}
