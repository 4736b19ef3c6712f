/*
 * Assembles rendered page images into the output file. A multi-page TIFF is built by recursive
 * halving: a list of more than 25 pages is split in two, and each half is written, the second to a
 * temporary TIFF. The halves are then joined by inserting the temporary file's pages into the
 * first. A list of 25 pages or fewer is written one page at a time, starting from a new
 * single-page TIFF. Any other output keeps only the first page, either copied as it is or, for a
 * TIFF page other than page 1, extracted into its own file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Drarivan.ImagXpressSdk;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.IO;
using PriraTor.Primitives;

namespace PriraTor.Core.Documents.Renderers.Images;

public class ImageDocumentBuilder : IDocumentBuilder
{
    private readonly LazyDisposable<ImagXpress> _lazyIX;

    public ImageDocumentBuilder(LazyDisposable<ImagXpress> lazy_ix)
    {
        _lazyIX = lazy_ix;
    }

    public DocumentBuildResult Build(IEnumerable<IFilePageReference> source_pages, string target_file_path, IRenderOptions render_options, IDocumentRenderListener document_build_listener, CancellationToken cancellation_token)
    {
        // The cast throws InvalidCastException unless the options are ImageDocumentRenderOptions.
        return BuildDocument(source_pages, target_file_path, (ImageDocumentRenderOptions)render_options, _lazyIX, document_build_listener, cancellation_token);
    }

    public static DocumentBuildResult BuildDocument(IEnumerable<IFilePageReference> source_pages, string target_file_path, ImageDocumentRenderOptions render_options, LazyDisposable<ImagXpress> lazy_ix, IDocumentRenderListener document_build_listener, CancellationToken cancellation_token)
    {
        if ((render_options.DocumentFormat == ImageXFormat.Tiff) && render_options.MultiPage)
        {
            BuildMultiPageDocument(source_pages, target_file_path, render_options, lazy_ix, document_build_listener, new ProgressScaler(0, 100), cancellation_token);
        }
        else
        {
            // Image isn't a multipage TIF, have a simple render
            IFilePageReference first_page = source_pages.First();
            // Only the first page is used here and later pages are ignored; an empty page list
            // throws from First(). A TIFF page other than page 1 lives inside a multi-page file,
            // so it is pulled out alone instead of copying the whole file.
            if ((render_options.DocumentFormat == ImageXFormat.Tiff) && (first_page.PageNumber != 1))
            {
                CreateTifFromPage(target_file_path, lazy_ix, first_page);
            }
            else
            {
                File.Copy(first_page
                              .Path, target_file_path, true);
            }
        }

        document_build_listener.UpdateProgress(100);
        return new DocumentBuildResult
        {
            Success = true,
            OutputPath = target_file_path
        };
    }

    private static void BuildMultiPageDocument(IEnumerable<IFilePageReference> source_pages, string target_file_path, ImageDocumentRenderOptions render_options, LazyDisposable<ImagXpress> lazy_ix, IDocumentRenderListener document_build_listener, ProgressScaler progress_scaler, CancellationToken cancellation_token)
    {
        // Compression starts on, but only the chain of first halves keeps it, because every second
        // half is written with it off.
        OutputPagesUsingSplitting(source_pages.ToArray(), target_file_path, render_options, lazy_ix, true, document_build_listener, progress_scaler, cancellation_token);
    }

    private static void OutputPagesUsingSplitting(IFilePageReference[] pages, string target_file_path, ImageDocumentRenderOptions render_options, LazyDisposable<ImagXpress> lazy_ix, bool compress_initial_document, IDocumentRenderListener document_build_listener, ProgressScaler progress_scaler, CancellationToken cancellation_token)
    {
        // If not on the first pass, don't need to try to compress the image, just save it out.
        if (pages.Length > 25)
        {
            OutputAndCombineSplitDocuments(pages, target_file_path, render_options, lazy_ix, compress_initial_document, document_build_listener, progress_scaler, cancellation_token);
        }
        else
        {
            if (compress_initial_document)
            {
                OutputDocumentReclaimingUnusedSpace(target_file_path, render_options, lazy_ix, pages, cancellation_token);
            }
            else
            {
                OutputDocumentIgnoringUnusedSpace(target_file_path, lazy_ix, pages, cancellation_token);
            }
        }

        document_build_listener.UpdateProgress(progress_scaler.ScaledPercent(100));
    }

    private static void OutputAndCombineSplitDocuments(IFilePageReference[] pages, string target_file_path, ImageDocumentRenderOptions render_options, LazyDisposable<ImagXpress> lazy_ix, bool compress_initial_document, IDocumentRenderListener document_build_listener, ProgressScaler progress_scaler, CancellationToken cancellation_token)
    {
        // For 60 pages this gives 30 and 30, and each 30 is over 25, so each splits again into 15
        // and 15. An odd count gives the second half the extra page: 51 becomes 25 and 26.
        int first_document_pages = (pages.Length / 2);
        int second_document_pages = (pages.Length - first_document_pages);

        // The first half goes straight to the target path and reports within 0-45% of this call's
        // range, and the second half within 45-90%. Nested ranges shrink: inside a 0-45 scaler,
        // CreateScaledScaler(45, 90) yields 20 to 40, because 45*45/100 truncates to 20.
        OutputPagesUsingSplitting(pages.Take(first_document_pages)
                                       .ToArray(), target_file_path, render_options, lazy_ix, compress_initial_document, document_build_listener, progress_scaler.CreateScaledScaler(0, 45), cancellation_token);

        string Tempfile2_Path = PathUtil.GenerateTempFilePath(render_options.TempBuildFolder, "tif");
        OutputPagesUsingSplitting(pages.Skip(first_document_pages)
                                       .ToArray(), Tempfile2_Path, render_options, lazy_ix, false, document_build_listener, progress_scaler.CreateScaledScaler(45, 90), cancellation_token);

        // second_document_pages must equal the page count written to the temporary file, since
        // exactly that many pages, starting at page 1, are copied across.
        AppendDocument(target_file_path, lazy_ix, Tempfile2_Path, second_document_pages, cancellation_token);

        File.Delete(Tempfile2_Path);
    }

    private static void OutputDocumentReclaimingUnusedSpace(string target_file_path, ImageDocumentRenderOptions render_options, LazyDisposable<ImagXpress> lazy_ix, IFilePageReference[] sub_document_pages, CancellationToken cancellation_token)
    {
        // Only the first page goes through compaction; the remaining pages are inserted afterwards
        // without it.
        CreateTifFromPageAndCompactUnusedSpace(target_file_path, render_options, lazy_ix, sub_document_pages.First(), cancellation_token);

        AppendRemainingPages(target_file_path, lazy_ix, sub_document_pages, cancellation_token);
    }

    private static void OutputDocumentIgnoringUnusedSpace(string target_file_path, LazyDisposable<ImagXpress> lazy_ix, IFilePageReference[] sub_document_pages, CancellationToken cancellation_token)
    {
        CreateTifFromPage(target_file_path, lazy_ix, sub_document_pages.First());

        AppendRemainingPages(target_file_path, lazy_ix, sub_document_pages, cancellation_token);
    }

    private static void AppendDocument(string target_file_path, LazyDisposable<ImagXpress> lazy_ix, string document_to_append_path, int pages_to_append, CancellationToken cancellation_token)
    {
        cancellation_token.ThrowIfCancellationRequested();

        // Int32.MaxValue is passed as the insert position, past any real page count.
        ImageX.InsertPages(lazy_ix.Value, document_to_append_path, 1, pages_to_append, target_file_path
                         , Int32.MaxValue);
    }


    private static void AppendRemainingPages(string target_file_path, LazyDisposable<ImagXpress> lazy_ix, IFilePageReference[] sub_document_pages, CancellationToken cancellation_token)
    {
        // The first page is skipped because the caller already wrote it to create the file.
        // Cancellation is checked before each insert and leaves a partly built file when it fires.
        foreach (IFilePageReference page_reference in sub_document_pages.Skip(1))
        {
            cancellation_token.ThrowIfCancellationRequested();

            ImageX.InsertPages(lazy_ix.Value, page_reference.Path, page_reference.PageNumber, 1, target_file_path
                             , Int32.MaxValue);
        }
    }

    private static void CreateTifFromPageAndCompactUnusedSpace(string target_file_path, ImageDocumentRenderOptions render_options, LazyDisposable<ImagXpress> lazy_ix, IFilePageReference first_page, CancellationToken cancellation_token)
    {
        string temp_path1 = PathUtil.GenerateTempFilePath(render_options.TempBuildFolder, "tif");

        // The temporary file is removed in finally, so it is cleaned up after a cancellation or a
        // failed compaction as well. The target path is written only by CompactFile.
        try
        {
            CreateTifFromPage(temp_path1, lazy_ix, first_page);

            cancellation_token.ThrowIfCancellationRequested();
            ImageX.CompactFile(lazy_ix.Value, temp_path1, target_file_path);
        }
        finally
        {
            File.Delete(temp_path1);
        }
    }

    private static void CreateTifFromPage(string target_file_path, LazyDisposable<ImagXpress> lazy_ix, IFilePageReference first_page)
    {
        // Three steps: save a 1x1 white placeholder TIFF, insert the source page at position 1,
        // which leaves the placeholder as page 2, then delete page 2. Any file already at the
        // target path is replaced by the placeholder save.
        CreateTifWithDummyPage(target_file_path, lazy_ix);
        ImageX.InsertPages(lazy_ix.Value, first_page.Path, first_page.PageNumber, 1, target_file_path, 1);
        DeleteDummyPage(target_file_path, lazy_ix);
    }

    private static void CreateTifWithDummyPage(string target_file_path, LazyDisposable<ImagXpress> lazy_ix)
    {
        // The placeholder is saved uncompressed and single-page, which gives the page insert an
        // existing TIFF to work on.
        SaveOptions options = new SaveOptions() { Format = ImageXFormat.Tiff };
        options.Tiff.Compression = Compression.CompressionNone;
        options.Tiff.MultiPage = false;

        using ImageX _ = new ImageX(lazy_ix.Value, 1, 1, 1, Color.White);
        _.Save(target_file_path, options);
    }

    private static void DeleteDummyPage(string target_file_path, LazyDisposable<ImagXpress> lazy_ix)
    {
        ImageX.DeletePage(lazy_ix.Value, target_file_path, 2);
    }

    /// <summary>
    /// Maps a 0-100 percentage into a sub-range with truncating integer arithmetic; a 20-40 scaler
    /// turns 50 into 20 + 20*50/100 = 30.
    /// </summary>
    private class ProgressScaler
    {
        private readonly int _startPercent;
        private readonly int _scaleAmount;

        public ProgressScaler(int start_percent, int end_percent)
        {
            _startPercent = start_percent;

            _scaleAmount = end_percent - start_percent;
        }

        public int ScaledPercent(int percent_value)
        {
            return _startPercent + (_scaleAmount * percent_value / 100);
        }

        public ProgressScaler CreateScaledScaler(int start_percent, int end_percent)
        {
            return new ProgressScaler(ScaledPercent(start_percent), ScaledPercent(end_percent));
        }
    }
}
