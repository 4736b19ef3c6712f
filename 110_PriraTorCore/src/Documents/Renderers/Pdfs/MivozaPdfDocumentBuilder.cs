/*
 * Assembles one output PDF from an ordered list of page references by copying pages out of
 * existing PDF files, then optionally adding watermarks and bookmarks, merging embedded fonts and
 * saving with the configured encryption options. Build adapts the generic interface call to
 * BuildDocument. BuildDocument validates input, creates the target file and either runs
 * BuildDocumentCore straight into it or goes through BuildDocumentAndLineraise, which runs the
 * core build into a temporary file and then linearises that into the target. BuildDocumentCore
 * groups runs of consecutive pages from the same file, so each run is opened once and appended
 * with one call. Step failures come back as a failed Result, which BuildDocument turns into a
 * DocumentBuildResult carrying the first error's message.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Pdf;
using PriraTor.Documents.Abstractions;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;
using FluentResults;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

internal class MivozaPdfDocumentBuilder : IDocumentBuilder
{
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;

    public MivozaPdfDocumentBuilder(IMemoryServices memory_services,
                                     ILogger logger)
    {
        _memoryServices = memory_services;
        _logger = logger;
    }

    /// <summary>
    /// Implements the interface entry by copying the page sequence into an array and casting the
    /// options. Options of any other type throw InvalidCastException here, while a null cast stays
    /// null and is rejected by BuildDocument.
    /// </summary>
    public DocumentBuildResult Build(IEnumerable<IFilePageReference> source_pages,
                                     string target_file_path,
                                     IRenderOptions render_options,
                                     IDocumentRenderListener document_build_listener,
                                     CancellationToken cancellation_token)
        => BuildDocument(source_pages.ToArray(),
                         target_file_path,
                         (PdfDocumentRenderOptions)render_options,
                         document_build_listener,
                         cancellation_token);

    /// <summary>
    /// Progress reaches the listener in two stages: up to 90 while pages are appended, then 100
    /// only after the target stream is closed on success. A failed build returns without ever
    /// reporting 100.
    /// </summary>
    public DocumentBuildResult BuildDocument(IFilePageReference[] pdf_pages,
                                             string target_file_path,
                                             PdfDocumentRenderOptions render_options,
                                             IDocumentRenderListener document_build_listener,
                                             CancellationToken cancellation_token)
    {
        if (render_options == null)
        {
            throw new ArgumentNullException(nameof(render_options));
        }

        if (pdf_pages == null)
        {
            throw new ArgumentNullException(nameof(pdf_pages));
        }

        if (!pdf_pages.Any())
        {
            throw new ArgumentException($"{nameof(pdf_pages)} must contain at least 1 page");
        }

        // CreateNew makes FileStream throw IOException if the target already exists, so an
        // existing output is never overwritten. FileShare.None keeps other handles off the file
        // while it is built.
        using (var target_stream = new FileStream(target_file_path,
                                                  FileMode.CreateNew,
                                                  FileAccess.ReadWrite,
                                                  FileShare.None))
        {
            var result = render_options.Linearize ?
                         BuildDocumentAndLineraise(pdf_pages, render_options, target_stream, target_file_path, document_build_listener, cancellation_token) :
                         BuildDocumentCore(pdf_pages, render_options, target_stream, target_file_path, document_build_listener, cancellation_token);
            // Runs whether the build succeeded or failed, while the target stream is still open.
            _memoryServices.ForceAggressiveCollection();

            if (result.IsFailed)
            {
                // No cleanup required.

                // Return result with exception message
                return new DocumentBuildResult
                {
                    Success = false,
                    HumanReadableException = result.Errors.First().Message
                };
            }
        }

        document_build_listener.UpdateProgress(100);

        return new DocumentBuildResult
        {
            Success = true,
            OutputPath = target_file_path
        };
    }

    /// <summary>
    /// Linearisation works on a finished document, so the pages are first built into a temporary
    /// file opened with DeleteOnClose. That file is removed when this method leaves its using
    /// scope, whether it returns or throws. target_file_path is passed on only for error messages.
    /// </summary>
    private Result BuildDocumentAndLineraise(IReadOnlyList<IFilePageReference> pdf_pages,
                                            PdfDocumentRenderOptions render_options,
                                            Stream target_stream,
                                            string target_file_path,
                                            IDocumentRenderListener document_build_listener,
                                            CancellationToken cancellation_token)
    {
        var temp_target_file_path = render_options.GenerateTempFilePath("pdf");
        using FileStream temp_target_stream = new(temp_target_file_path,
                                                  FileMode.CreateNew,
                                                  FileAccess.ReadWrite,
                                                  FileShare.None,
                                                  bufferSize: 4096,
                                                  FileOptions.DeleteOnClose);

        var result = BuildDocumentCore(pdf_pages,
                                      render_options,
                                      temp_target_stream,
                                      target_file_path,
                                      document_build_listener,
                                      cancellation_token);

        if (result.IsFailed)
        {
            return result;
        }

        // A cancellation that arrives after the pages are built still stops the work before the
        // reload. Like the reload, linearise and save below, it leaves as an exception rather than
        // as a failed Result.
        cancellation_token.ThrowIfCancellationRequested();

        // The core build left the position at the end of the written data; rewinding lets the
        // loader read the document from its start.
        temp_target_stream.Position = 0;
        using var aspose_document = PdfFactory.LoadAsposeDocument(temp_target_stream, _logger);

        aspose_document.Linearise();
        aspose_document.Save(target_stream);

        return Result.Ok();
    }

    /// <summary>
    /// Copies pages group by group into a new document, then adds bookmarks, merges fonts and saves
    /// to target_stream. Each stage catches its own exceptions, logs them and returns a failed
    /// Result naming the target path, so no later stage runs after a failure. The cancellation
    /// check before each group throws OperationCanceledException to the caller. The check after an
    /// append sits inside the group's try, so it becomes a failed append Result.
    /// </summary>
    private Result BuildDocumentCore(IReadOnlyList<IFilePageReference> pdf_pages,
                                     PdfDocumentRenderOptions render_options,
                                     Stream target_stream,
                                     string target_file_path,
                                     IDocumentRenderListener document_build_listener,
                                     CancellationToken cancellation_token)
    {
        var options_convertor = new MivozaPdfPageRenderOptionsConvertor(render_options.PageRenderOptions);
        var document = PdfFactory.CreateMivozaDocument(options_convertor.SpecVersion, _logger);
        document.Format = options_convertor.PdfFormat;

        // PDF/A output requires embedded fonts; turning EmbedFonts on also enables the duplicate
        // font merge further down.
        if (options_convertor.PdfFormat == PdfFormats.PdfA)
        {
            document.EmbedFonts = true;
        }

        document.DocumentInformation = new DocumentInformation
        {
            Author = render_options.Author,
            Keywords = render_options.Keywords,
            Producer = ApplicationInstance.ApplicationInfo.ApplicationInstanceFullName,
            Subject = render_options.Subject,
            Title = render_options.Title
        };

        // Running total of source pages appended, including the current group once its Count is
        // added at the top of the loop. It drives progress and the output page numbers in error
        // messages.
        int page_count = 0;

        var source_page_groups = GroupConsecutiveSourcePages(pdf_pages);

        foreach (var group in source_page_groups)
        {
            cancellation_token.ThrowIfCancellationRequested();
            page_count += group.Count;
            var first_page = group.First();
            try
            {
                _logger.LogDebug("Opening source PDF stream '{Path:l}'", first_page.Path);
                IReadOnlyList<PdfPage> rendered_pages;
                // The source file is opened once per group and closed as soon as its pages are
                // appended, before any watermark is drawn on the copied pages.
                using (var source_doc = File.OpenRead(first_page.Path))
                {
                    if (group.Count == 1)
                    {
                        _logger.LogInformation("Appending page #{PageNumber} from PDF '{Path:l}' to target PDF",
                                                first_page.PageNumber, first_page.Path);
                        // AppendPages takes a zero-based start index, hence PageNumber - 1; page 1
                        // becomes index 0.
                        rendered_pages = document.AppendPages(source_doc,
                                                              first_page.PageNumber - 1,
                                                              1);
                    }
                    else
                    {
                        // Grouping guarantees consecutive numbers, so the run ends at first +
                        // count - 1: pages 3, 4 and 5 give 3 + 3 - 1 = 5.
                        int last_page_number = (first_page.PageNumber + group.Count) - 1;
                        _logger.LogInformation("Appending pages {FirstPage}-{LastPage} from PDF '{Path:l}' to target PDF",
                                                first_page.PageNumber, last_page_number, first_page.Path);
                        rendered_pages = document.AppendPages(source_doc,
                                                              first_page.PageNumber - 1,
                                                              group.Count);
                    }

                }
                cancellation_token.ThrowIfCancellationRequested();

                // Every configured watermark is applied to every page of this group, and the first
                // watermark that throws stops the whole build.
                if (render_options.Watermarks?.Any() == true)
                {
                    foreach (var rendered_page in rendered_pages)
                    {
                        foreach (var watermark in render_options.Watermarks)
                        {
                            try
                            {
                                rendered_page.AddWatermark(watermark);
                            }
                            catch (Exception ex)
                            {
                                _logger.LogError("{ex}", ex);

                                return Result.Fail($"Failed to add watermark '{watermark.Text}' to '{target_file_path}'");
                            }
                        }
                    }
                }

                // Integer progress out of 90, by pages appended: after 3 of 4 pages it reports 3 *
                // 90 / 4 = 67. BuildDocument reports the final 100 itself.
                document_build_listener.UpdateProgress((page_count) * 90 / pdf_pages.Count);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);

                // page_count already includes this group, so the group's output range is
                // page_count - (Count - 1) to page_count. With 4 earlier pages and a group of 3,
                // the message says pages 5 to 7.
                if (group.Count == 1)
                {
                    return Result.Fail($"Failed to append page ('{first_page.Path}' page {first_page.PageNumber}) as " +
                                       $"page {page_count} of '{target_file_path}'");
                }

                return Result.Fail($"Failed to append pages ('{first_page.Path}' pages {first_page.PageNumber} to " +
                                   $"{first_page.PageNumber + (group.Count - 1)}) as " +
                                   $"pages {page_count - (group.Count - 1)} to {page_count} " +
                                   $"of '{target_file_path}'");
            }
        }

        // Bookmarks are added only after every page is in place, so any page number a bookmark
        // names can already exist in the output.
        if (render_options.Bookmarks?.Any() == true)
        {
            foreach (var bookmark in render_options.Bookmarks)
            {
                try
                {
                    document.AddBookmark(bookmark);
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);

                    return Result.Fail($"Failed to add bookmark '{bookmark.Title}' to page {bookmark.PageNumber} in '{target_file_path}'");
                }
            }
        }

        // Runs only when fonts are embedded, for example for PDF/A output.
        if (document.EmbedFonts)
        {

            try
            {
                document.MergeDuplicateEmbeddedFonts();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);

                return Result.Fail($"Failed to merge duplicate fonts in '{target_file_path}'");
            }
        }
        try
        {
            // Writes with the configured encryption options to whichever stream the caller
            // supplied, either the real target or the temporary file.
            document.Save(target_stream, render_options.EncryptionOptions);
            return Result.Ok();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);

            return Result.Fail($"Failed to save changes to '{target_file_path}'");
        }
    }

    /// <summary>
    /// Splits the ordered page list into runs in which each page has the same path as the one
    /// before it and the next page number. Order is kept, and nothing is merged across a gap.
    /// Example: a.pdf 1, a.pdf 2, b.pdf 5, a.pdf 3 gives [a1, a2], [b5], [a3], because a3 does not
    /// directly follow a2. Paths are compared with ordinal string equality, so a path written with
    /// different casing starts a new group. An empty list gives no groups.
    /// </summary>
    private static List<List<IFilePageReference>> GroupConsecutiveSourcePages(IReadOnlyList<IFilePageReference> pages)
    {


        var groups = new List<List<IFilePageReference>>();

        IFilePageReference? last_page = null;

        for (var i = 0; i < pages.Count; i++)
        {
            var source_page = pages[i];

            bool same_as_last = last_page != null
                                && source_page.Path == last_page.Path
                                && source_page.PageNumber == last_page.PageNumber + 1;

            // A page that breaks the run, including the very first page, opens a new group, which
            // the following Add fills.
            if (!same_as_last)
            {
                groups.Add(new List<IFilePageReference>());
            }

            groups.Last().Add(source_page);
            last_page = source_page;
        }

        return groups;
    }
}
