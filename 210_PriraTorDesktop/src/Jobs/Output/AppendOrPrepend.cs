/*
 * Renders one batch document's output pages to a temporary file and then merges that file into an
 * existing target file, appending or prepending according to the configured mode. Pages are first
 * trimmed by the job's discard-pages rule and then, if the job asks for it, filtered by
 * BlankPageDeleter. For PDF profiles, a map links each page image to its original PDF page so the
 * renderer can reuse the source pages. After rendering, DocumentOutputManager.OutputToTargetFile
 * combines the temporary file with the target, and an audit event is written on success. Render or
 * merge failures come back as Error results, and the temporary file is deleted in a finally block
 * whatever the outcome.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Documents.Renderers;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Models;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Desktop.Logging;

namespace PriraTor.Desktop.Jobs.Output;

/// <summary>
/// Holds one job's settings and the chosen file mode; calls to AppendOrPrependToTargetFile keep no
/// state of their own between documents.
/// </summary>
internal class AppendOrPrepend
{
    private readonly JobConfiguration _job;
    /// <summary>
    /// Only Append is tested by name, so any other value is reported as "prepend" in messages; the
    /// value itself goes unchanged to OutputToTargetFile, which does the merge.
    /// </summary>
    private readonly OutputFileMode _outputFileMode;
    private readonly Core.Common.AppContext _appContext;
    private readonly IEventNotifier _eventNotifier;
    private readonly OutputRenderer _outputRenderer;
    private readonly ILogger _logger;

    public AppendOrPrepend(JobConfiguration job, OutputFileMode output_file_mode, OutputRenderer output_renderer, Core.Common.AppContext app_context,
        IEventNotifier event_notifier, ILogger logger)
    {
        _job = job;
        _outputFileMode = output_file_mode;
        _outputRenderer = output_renderer;
        _appContext = app_context;
        _eventNotifier = event_notifier;
        _logger = logger;
    }

    /// <summary>
    /// Returns Success with the target path, the rendered temporary file's size and the output page
    /// count. Returns Error with a message when every page is blank, when the last render fails, or
    /// when merging into the target fails.
    /// </summary>
    public async Task<OutputManagerResult> AppendOrPrependToTargetFile(string target_file_path, BatchDocument document,
        BatchContext batch_context, PriraTor.Placeholders.PlaceholderReplacer placeholder_replacer)
    {
        var action_name = _outputFileMode == OutputFileMode.Append ? "append" : "prepend";
        // Simplify resolves the job's discard options against this batch into a discard type and a
        // number of pages to drop.
        var discard_info = DocumentPagesToDiscard.Simplify(_job.DiscardPagesOptions, batch_context.Batch);
        var pages_to_discard = discard_info.ActualPagesToDiscard;
        DocumentPage[] output_pages_for_document;

        // For DiscardLast, trailing pages are cut with Take, so no pages are skipped before the
        // kept ones and the log offset becomes zero; e.g. 10 pages with 2 to discard keeps pages 1
        // to 8, logged from 1.
        if (discard_info.DiscardType == DiscardPagesType.DiscardLast)
        {
            pages_to_discard = 0;
            output_pages_for_document = document.OutputPages().Take(document.PageCount - discard_info.ActualPagesToDiscard).ToArray();
        }
        else
        {
            // Otherwise, leading pages are skipped and pages_to_discard keeps the skipped count,
            // so blank-page log lines use numbers from the full document; e.g. skipping 2 makes
            // the first kept page log as page 3.
            output_pages_for_document = document.OutputPages().Skip(discard_info.ActualPagesToDiscard).ToArray();
        }

        if (_job.OutputDeleteBlankPages)
        {
            var blank_page_deleter = new BlankPageDeleter(_job, _logger);
            var remaining = blank_page_deleter.DeleteBlankPages(output_pages_for_document, pages_to_discard);

            // When every remaining page is blank, the user is warned and nothing is rendered; no
            // temporary path has been generated yet, so there is nothing to clean up.
            if (remaining.Count == 0)
            {
                var cancel_blank_doc_message = "All document pages were deleted as blank, so there is nothing to output. Returning to the document viewer.";
                LoggingNotification.LogWarningAndShowUser(cancel_blank_doc_message, "Couldn't create output");
                return new OutputManagerResult
                {
                    Outcome = Core.Jobs.Managers.OutputManagerOutcome.Error,
                    ErrorMessage = cancel_blank_doc_message,
                };
            }
            output_pages_for_document = remaining.ToArray();
        }

        var profile_file_type = _job.ProfileFileType.ToLowerInvariant();
        // The temporary file takes the lowercased profile type as its extension; the finally block
        // below deletes it after success, failure or an exception.
        var source_file_path = FileSystemUtil.GenerateTempFilePathInApplicationTempFolder(profile_file_type, _logger);

        try
        {
            // The null-forgiving operator treats each page's PageReference as set; these
            // references are the render input unless pass-through replaces them below.
            var output_pages = output_pages_for_document.Select(p => p.PageReference!).ToArray();
            var pdf_render_source_details_map = new FilePageReferenceDictionary<PdfRenderSourceDetails>();

            if (string.Equals(_job.ProfileFileType, "pdf", StringComparison.InvariantCultureIgnoreCase))
            {
                // Each details entry is stored under the page image reference and also under the
                // original PDF page when there is one, so either key finds it;
                // IgnoreExistingTextLayer follows whether the page's annotations were branded.
                foreach (var page in output_pages_for_document)
                {
                    var source_details = new PdfRenderSourceDetails
                    {
                        PageImageRender = page.PageReference,
                        SourcePdfPage = DocumentOutputManager.OriginalPdfPageOrCurrent(page),
                        IgnoreExistingTextLayer = page.AnnotationsBranded
                    };
                    pdf_render_source_details_map[page.PageReference] = source_details;

                    if (source_details.SourcePdfPage != null)
                    {
                        pdf_render_source_details_map[source_details.SourcePdfPage] = source_details;
                    }
                }

                // With pass-through on, each page is swapped for its original PDF page where one
                // exists, otherwise it keeps its image; the lookup works because the image key was
                // added above.
                if (_job.PassThruPdfPages)
                {
                    output_pages = output_pages.Select(p => pdf_render_source_details_map[p].SourcePdfPage ?? p).ToArray();
                }
            }
            // One multi-page render into the single temporary file; the metadata, scan summary and
            // enhancement summary are delegates, so they are computed only when the renderer
            // invokes them.
            var render_options = new RenderDocumentOptions
            {
                JobConfiguration = _job,
                ProfileType = _job.ProfileFileType,
                MultiPage = true,
                OutputFiles = new[] { source_file_path },
                OutputPages = output_pages,
                PdfRenderSourceDetailsMap = pdf_render_source_details_map,
                ReplacePlaceholders = v => placeholder_replacer.Replace(v),
                BatchSource = batch_context.Batch.InitialSource,
                PdfMetadata = () => new PdfMetadata(),
                ScanSettingsText = () => ScanSourceSummary.Generate(document.EarliestScanSource()),
                EnhanceSettingsText = () => JobUtil.GetSelectedEnhancementProfile(_job, batch_context.Batch.InitialSource, _logger).ToString(_appContext, _job.UseLosslessCompression)
            };

            // Rendering runs on a thread-pool thread, and only the last render result is checked
            // for success.
            var renders = await Task.Run(() => _outputRenderer.RenderDocument(render_options));

            if (!renders.Last().Success)
            {
                return new OutputManagerResult
                {
                    Outcome = Core.Jobs.Managers.OutputManagerOutcome.Error,
                    ErrorMessage = renders.Last().HumanReadableException
                };
            }

            // The size recorded is that of the rendered temporary file, not of the target file
            // after the merge.
            var output_file_size = new FileInfo(source_file_path).Length;

            // Handle case of output to existing file.

            if (!DocumentOutputManager.OutputToTargetFile(_job.ProfileFileType, source_file_path, target_file_path, _outputFileMode, true, false, null,
                    _eventNotifier, _logger))
            {
                var error_message = $"Unable to {action_name} output file to target destination '{target_file_path}'";
                LoggingNotification.LogWarningAndShowUser(error_message, Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName);

                return new OutputManagerResult
                {
                    Outcome = Core.Jobs.Managers.OutputManagerOutcome.Error,
                    ErrorMessage = error_message
                };
            }
            else
            {
                // The audit event is written only after a successful merge, and it reports the
                // number of pages actually rendered.
                JobOutput.WriteDocumentCompletedAuditEvent(_appContext, _job, batch_context.Batch, document,
                    new DocumentCompletedEventOptions { OutputFilePath = target_file_path, OutputPageCount = output_pages.Length }, _eventNotifier, _logger);
            }

            return new OutputManagerResult
            {
                Outcome = Core.Jobs.Managers.OutputManagerOutcome.Success,
                OutputFile = new Core.Jobs.Output.OutputFileInfo
                {
                    Path = target_file_path,
                    FileSize = output_file_size,
                    PageCount = output_pages.Length
                }
            };
        }
        finally
        {
            // Delete the temporary file we just created.
            new LoggedSafeFileDeleter(_logger).Delete(source_file_path);
        }
    }
}
