/*
 * Runs OCR on one image page and stores the recognised words on the PdfPageInfo shared with the
 * later PDF renderer. Render looks up optional PDF source details for the page and passes them to
 * OcrPage. OcrPage skips recognition for pages outside the configured start and end pages, pages
 * larger than the configured paper size, and images beyond the OCR service's limits. Skipped pages
 * return success with no text, so they are rendered as image only. Recognised words are filtered
 * by confidence before being stored, and every path hands the same source page on unchanged.
 */
using PriraTor.Core.Images;
using PriraTor.Core.Recognition.Text;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Images;
using PriraTor.Ocr;
using PriraTor.Primitives;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

internal class OcrImagePage : IPageRenderStep
{
    private readonly PdfPageInfo _pdfPageInfo;
    private readonly LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress> _lazyIX;
    private readonly Lazy<OcrDocumentPage> _lazyOcrDocumentPage;
    private readonly PriraTorOcrOptions _ocrOptions;
    private readonly FilePageReferenceDictionary<PdfRenderSourceDetails> _pdfRenderSourceDetailsMap;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;

    public OcrImagePage(
        PdfPageInfo pdf_page_info,
        LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress> lazy_ix,
        Lazy<OcrDocumentPage> lazy_ocr_document_page,
        PriraTorOcrOptions ocr_options,
        FilePageReferenceDictionary<PdfRenderSourceDetails> pdf_render_source_details_map,
        Microsoft.Extensions.Logging.ILogger logger)
    {
        _pdfPageInfo = pdf_page_info;
        _lazyIX = lazy_ix;
        _lazyOcrDocumentPage = lazy_ocr_document_page;
        _ocrOptions = ocr_options;
        _pdfRenderSourceDetailsMap = pdf_render_source_details_map;
        _logger = logger;
    }

    public PageRenderResult Render(IFilePageReference source_page, IPageRenderContext render_context)
    {
        // A null map gives null details; otherwise the lookup result for this page is passed on.
        return OcrPage(source_page,
            _pdfRenderSourceDetailsMap?.ValueOrDefault(source_page), render_context);
    }

    private PageRenderResult OcrPage(
      PriraTor.Documents.Abstractions.IFilePageReference source_page,
      PdfRenderSourceDetails pdf_render_source_details,
      IPageRenderContext render_context)
    {
        // PageIndex is 0-based, while the page-range check works in 1-based numbers.
        var pageNumber = render_context.PageIndex + 1;
        if (this.SkipThisOcrPage(pageNumber, render_context.PageCount, this._ocrOptions.StartPage, this._ocrOptions.EndPage))
        {
            this._logger.LogInformation(
                $"Skipping OCR of page {pageNumber} because of the OCR start page or end page settings. The page will still be included in the text searchable pdf as an image only page.");
            return render_context.RenderSuccess(source_page);
        }
        var imageInfo = ImageInfoQuery.GetImageInfo(this._lazyIX.Value, source_page.Path, source_page.PageNumber, this._logger);
        // The size cap comes from a paper size named in the options. Exceeding either that size or
        // the OCR service's queried limits skips recognition.
        var paperSizeFromName = PriraTor.Drawing.StandardPaperSizes.GetPaperSizeFromName(this._ocrOptions.OcrPageSizeLessThan);
        var ocrLimits = new OcrLimits(OcrService.Instance.QueryLimits());
        if (PriraTor.Drawing.PaperSizeComparison.SizeIsLargerThanPaperSize(imageInfo.ImageWidthInches, imageInfo.ImageHeightInches, paperSizeFromName) || ocrLimits.ImageIsTooLargeToOcr(imageInfo))
        {
            this._logger.LogInformation($"Skipping OCR of page {pageNumber} because page is too large. The page will still be included in the text searchable pdf as an image only page.");
            return render_context.RenderSuccess(source_page);
        }
        using (Drarivan.ImagXpressSdk.ImageX imageX = Drarivan.ImagXpressSdk.ImageX.FromFile(this._lazyIX.Value, source_page.Path, source_page.PageNumber))
        {
            PriraTor.Recognition.Text.RecognitionWord[] pageWords;
            var pageProcessingAction = OcrProcessingActions.ContinueProcessing;
            var dialogResult = AdhocOcrTemplateDialogResult.Continue;
            // The processing action and dialog result both start as Continue and are passed by
            // ref.
            _lazyOcrDocumentPage.Value.OcrPage(imageX, source_page, false, 
                pdf_render_source_details, out pageWords, 
                ref pageProcessingAction, ref dialogResult);
            // Replaces any earlier text on the shared info; the renderer reads this value when it
            // builds the text layer.
            _pdfPageInfo.Text = new PdfPageText()
            {
                Words = DiscardQuestionableOcrResults(
                    pageWords, _ocrOptions
                )
            };
        }

        return render_context.RenderSuccess(source_page);
    }

    /// <summary>
    /// Returns true when the page lies outside the range from first_ocr_page to last_ocr_page. Zero
    /// leaves that end open, and a negative value counts back from the last page, with -1 being the
    /// last. With 10 pages, first -3 gives a start of 10 + (-2) = 8 and last -1 gives an end of 10,
    /// so pages 8 to 10 are OCRed. First 2 with last 0 OCRs pages 2 to 10. An invalid count or page
    /// number, or any exception, returns false, so OCR runs.
    /// </summary>
    private bool SkipThisOcrPage(
      int page_number,
      int page_count,
      int first_ocr_page,
      int last_ocr_page)
    {
        try
        {
            if (page_count < 1)
            {
                this._logger.LogError($"A page count of {page_count} is not valid");
                return false;
            }

            if (page_number < 0 || page_number > page_count)
            {
                this._logger.LogError(
                    $"A page number of {page_number} is not valid for a document with a page count of {page_count}");
                return false;
            }

            var afterFirstPage = first_ocr_page == 0
                || (first_ocr_page < 0
                    ? page_number >= page_count + (first_ocr_page + 1)
                    : page_number >= first_ocr_page);
            var beforeLastPage = last_ocr_page == 0
                || (last_ocr_page < 0
                    ? page_number <= page_count + (last_ocr_page + 1)
                    : page_number <= last_ocr_page);
            return !(afterFirstPage & beforeLastPage);
        }
        catch (Exception ex)
        {
            this._logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// With no words, the input is returned as is. Otherwise the share of characters in words below
    /// ConfidenceThreshold decides the outcome. For example, 50 of 200 characters is 25%; with
    /// QuestionablePagePercentage 20, DiscardQuestionablePages on and CorrectText off, all of the
    /// page's words are dropped. A page that is kept loses its low-confidence words when
    /// DiscardQuestionableWords is set. A null array makes Any throw, which is logged, and null is
    /// returned; the renderer treats that as no text.
    /// </summary>
    private PriraTor.Recognition.Text.RecognitionWord[] DiscardQuestionableOcrResults(
      PriraTor.Recognition.Text.RecognitionWord[] ocr_words,
      PriraTorOcrOptions ocr_options)
        {
            try
            {
                if (ocr_words.Any())
                {
                    // A word with null text counts as zero characters.
                    var totalCharacters = ocr_words.Sum(w => (w.Text ?? string.Empty).Length);
                    var questionableCharacters = ocr_words.Where(w => w.Confidence < ocr_options.ConfidenceThreshold)
                        .Sum(w => (w.Text ?? string.Empty).Length);
                    // Both counts are floored at 0.01 so the division never divides by zero. Words
                    // that all have empty text give 0.01 / 0.01 × 100 = 100%, and the
                    // questionableCharacters > 0 test below keeps such a page from being
                    // discarded.
                    var questionablePercentage = Convert.ToDouble(Math.Max(questionableCharacters, 0.01)) /
                               Convert.ToDouble(Math.Max(totalCharacters, 0.01)) * 100.0;
                    this._logger.LogDebug($"Total OCR read characters = {totalCharacters}");
                    this._logger.LogDebug($"Total OCR questionable characters = {questionableCharacters}");
                    this._logger.LogDebug($"Total OCR read characters = {questionablePercentage:0.00}");
                    if (ocr_options.DiscardQuestionablePages && !ocr_options.CorrectText && questionableCharacters > 0 &&
                        questionablePercentage >= ocr_options.QuestionablePagePercentage)
                    {
                        this._logger.LogInformation("Discarding questionable OCR page results");
                        return Array.Empty<PriraTor.Recognition.Text.RecognitionWord>();
                    }

                    if (ocr_options.DiscardQuestionableWords)
                    {
                        this._logger.LogDebug("Discarding questionable OCR words");
                        return ocr_words.Where(w => w.Confidence >= ocr_options.ConfidenceThreshold).ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                this._logger.LogError("{ex}", ex);
            }

            return ocr_words;
        }
}
