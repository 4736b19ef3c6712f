/*
 * Loads a PDF from a stream, runs page filters on each page, and writes the result to another
 * stream. A PageFilterContext is built for every page before any filter runs. The filters are then
 * applied to each page in the order given, and each page stops early once it is completed or
 * marked for deletion. Marked pages are deleted together after all pages have been processed.
 * Resources are optimised if the output options ask for it, and the document is saved. The static
 * constructor sets the PDF licence before the first document is opened.
 */
using Aspose.Pdf;
using Aspose.Pdf.Optimization;
using PriraTor.WebApps.Ocr;
using PriraTor.Ocr.Logging;
using PriraTor.Pdf.Filters;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.Pdf
{
    public class PdfUtil
    {
        private readonly ILog _log;

        static PdfUtil()
        {
            Licensing.SetAsposePdfLicense();
        }

        public PdfUtil(ILog log = null)
        {
            _log = log ?? LogProvider.GetCurrentClassLogger();
        }

        public async Task TransformDocumentAsync(Stream source_stream, Stream output_stream, IEnumerable<IPageFilter> filters, PdfOutputOptions output_options = null)
        {
            // Reading Length requires a stream that supports seeking.
            _log.Info(string.Format("Loading PDF document from stream: Length={0}", source_stream.Length));

            var totalSw = new Stopwatch();
            totalSw.Start();
            using (Document document = new Document(source_stream))
            {
                // The list is fixed before any filter runs, so the loop works through this list
                // rather than document.Pages, whose contents a filter may change by replacing a
                // page.
                List<PageFilterContext> page_contexts = document.Pages.Select(p => new PageFilterContext(document, p, _log)).ToList();

                foreach (PageFilterContext page_context in page_contexts)
                {
                    _log.Info(string.Format("Processing page {0}", page_context.Number));
                    var pageSw = new Stopwatch();
                    pageSw.Start();

                    try
                    {
                        if (filters != null)
                        {
                            // Filters run one after another and each is awaited, so every filter
                            // sees the changes made by the filters before it on the same page.
                            foreach (IPageFilter page_filter in filters)
                            {
                                var filterSw = new Stopwatch();

                                _log.Trace("Executing page filter: Type=" + page_filter.GetType().FullName);
                                filterSw.Start();
                                await page_filter.ExecuteAsync(page_context).ConfigureAwait(false);
                                filterSw.Stop();
                                _log.Info("Took {elapsed} to complete filter {filterType}", filterSw.Elapsed, page_filter.GetType());

                                // Completion is checked before deletion, and both end the filter
                                // loop only for this page.
                                if (page_context.IsCompleted)
                                {
                                    _log.Info("Page was completed, skipping remaining filters");
                                    break;
                                }
                                if (page_context.MarkedForDeletion)
                                {
                                    _log.Info("Page was marked for deletion, skipping remaining filters");
                                    break;
                                }
                            }
                        }
                    }
                    catch(System.Exception ex)
                    {
                        _log.Error(ex.ToString(), ex);
                    }
                    finally
                    {
                        pageSw.Stop();
                        _log.Info("Page {pageNumber} took {elapsed} to complete", page_context.Number, pageSw.Elapsed);
                    }
                }

                // Page numbers are read after all filtering, so they reflect any page
                // replacements. Deleting in one call afterwards keeps the numbering stable while
                // pages are processed.
                int[] pages_to_delete = page_contexts.Where(p => p.MarkedForDeletion).Select(p => p.Number).ToArray();
                if (pages_to_delete.Any())
                {
                    _log.Info("Deleting pages " + string.Join(",", pages_to_delete));
                    document.Pages.Delete(pages_to_delete);
                }

                // Without output options, or with Optimization off, the document is saved without
                // optimisation.
                if (output_options != null)
                {
                    if (output_options.Optimization)
                    {
                        _log.Info("PDF Optimization is enabled");
                        var options = new OptimizationOptions();

                        // The image quality is applied only when compression is on; otherwise
                        // default compression options are used.
                        if (output_options.ImageCompression)
                        {
                            _log.Info(string.Format("Optimization settings are Compression: {0} Image Quality: {1}", output_options.ImageCompression, output_options.ImageQuality));

                            options.ImageCompressionOptions.CompressImages = output_options.ImageCompression;
                            options.ImageCompressionOptions.ImageQuality = output_options.ImageQuality;
                        }

                        _log.Info("Optimizing PDF resources");
                        document.OptimizeResources(options);
                        _log.Info("Optimization Completed");
                    }
                }

                _log.Info("Saving PDF to output stream");
                // The document is saved even if filters failed on some pages.
                document.Save(output_stream);
                _log.Info("Save PDF successful");
                totalSw.Stop();
                _log.Info("Total processing tool {elapsed}", totalSw.Elapsed);
            }
        }
    }
}
