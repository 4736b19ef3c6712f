/*
 * Recognises text on one page image, optionally merging in words taken from the source PDF page's
 * existing text layer. The constructor builds one set of recognition options that every engine
 * call reuses. OcrPage decides whether PDF text is used, then sends the work to AutoZoneOcr for
 * the whole page or to ManualZoneOcr for zones chosen by the selector. Both paths merge PDF words,
 * can pass the words to the verifier, and report the verifier's action through the ref parameter.
 * A false return means the engine returned null; true with no words can mean the verifier returned
 * an action other than None.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents.Renderers.Pdfs;
using PriraTor.Core.Images;
using PriraTor.Core.Pdf;
using PriraTor.Documents.Abstractions;
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;
using System.Drawing;

namespace PriraTor.Core.Recognition.Text;

public class OcrDocumentPage
{
    private readonly ILogger _logger;
    private readonly ImagXpress _imagXpress;
    private readonly ImageOcrRecognition _imageGear;
    private readonly PriraTorOcrOptions _ocrOptions;
    private readonly ExtractPdfTextModes _extractPdfTextMode;
    private readonly IManualOcrZoneSelector _manualOcrZoneSelector;
    private readonly IOcrWordVerifier _ocrWordVerifier;
    private readonly IMemoryServices _memoryServices;
    private readonly OcrRecognitionOptions _recognitionOptions;
        
    public OcrDocumentPage(ImagXpress imagxpress, ImageOcrRecognition image_gear, PriraTorOcrOptions ocr_options,
        ExtractPdfTextModes extract_pdf_text_mode,
        IManualOcrZoneSelector manual_ocr_zone_selector, IOcrWordVerifier ocr_word_verifier,
        IMemoryServices memory_services, ILogger logger)
    {
        _logger = logger;
        _imagXpress = imagxpress;
        _imageGear = image_gear;
        _ocrOptions = ocr_options;
        _extractPdfTextMode = extract_pdf_text_mode;
        _manualOcrZoneSelector = manual_ocr_zone_selector;
        _ocrWordVerifier = ocr_word_verifier;
        _memoryServices = memory_services;

        // Computed once from the values the options hold at construction, so later changes to
        // those option properties are not seen by this instance.
        _recognitionOptions = CreateRecognitionOptions();
    }

    private OcrRecognitionOptions CreateRecognitionOptions()
    {
        // Any performance mode other than Fast maps to Accuracy, and timeout errors are suppressed
        // when either discard setting is on.
        return new OcrRecognitionOptions
        {
            CharacterSetLanguage = _ocrOptions.Language,
            CharacterSets = OcrCharacterSets.Latin,
            FillingMethod = OcrFillingMethods.AhdPlus,
            PerformanceTradeoff = _ocrOptions.Performance == RecognitionPerformanceModes.Fast ? OcrPerformanceTradeoffs.Speed : OcrPerformanceTradeoffs.Accuracy,
            RejectionCharacter = "~",
            SuppressTimeoutError = _ocrOptions.DiscardQuestionablePages || _ocrOptions.DiscardQuestionableWords
        };
    }

    /// <summary>
    /// The form the ad hoc OCR form calls: the processing action and template result come back as out values,
    /// starting from Continue.
    /// </summary>
    public bool OcrPage(
        ImageX page_image, IFilePageReference page_reference,
        bool? requires_image_copy,
        PdfRenderSourceDetails? pdf_render_source_details,
        out RecognitionWord[] page_words, out OcrProcessingActions processing_action, out AdhocOcrTemplateDialogResult form_result)
    {
        // A null requires_image_copy counts as false, the same as an explicit false.
        processing_action = OcrProcessingActions.Continue;
        form_result = AdhocOcrTemplateDialogResult.Continue;
        return OcrPage(page_image, page_reference, requires_image_copy == true, pdf_render_source_details, out page_words, ref processing_action, ref form_result);
    }

    public bool OcrPage(
        ImageX page_image, IFilePageReference page_reference,
        bool requires_image_copy,
        PdfRenderSourceDetails? pdf_render_source_details,
        out RecognitionWord[] page_words, ref OcrProcessingActions processing_action, ref AdhocOcrTemplateDialogResult form_result)
    {
        var image_info = ImageInfoQuery.GetImageInfo(page_image, _logger);
        // Resolution is rounded to the nearest integer with banker's rounding, so 299.5 becomes
        // 300 and 300.5 also becomes 300.
        Size page_resolution = new Size(Convert.ToInt32(Math.Round(image_info.ResolutionX, MidpointRounding.ToEven)), Convert.ToInt32(Math.Round(image_info.ResolutionY, MidpointRounding.ToEven)));

        // PDF text is used only in ExtractText mode and when the page is not flagged to ignore its
        // text layer; null render details do not block it, because the null-conditional comparison
        // with true is false.
        bool use_pdf_text_extraction = _extractPdfTextMode == ExtractPdfTextModes.ExtractText &&
                                       pdf_render_source_details?.IgnoreExistingTextLayer != true;
        // This logs only when there is a source PDF page and that page's text layer is flagged to
        // be ignored.
        if (_extractPdfTextMode == ExtractPdfTextModes.ExtractText &&
            pdf_render_source_details?.SourcePdfPage != null && pdf_render_source_details?.IgnoreExistingTextLayer == true)
        {
            _logger.LogInformation("Using existing PDF text on this page has been prevented due to annotations/redactions being branded");
        }
        List<RecognitionWord> pdf_words = use_pdf_text_extraction ? PdfText.ExtractRecognitionWordsFromPdf(pdf_render_source_details?.SourcePdfPage, page_resolution, RecognitionWordSortMode.Reverse, true, _memoryServices, _logger)
            : new List<RecognitionWord>();
        // An extraction that yields no words behaves as if no PDF text were available, so no merge
        // takes place.
        bool using_pdf_words = pdf_words.Count > 0;

        // The manual path does not take requires_image_copy because it loads a fresh crop of each
        // zone from the file instead of using the passed image.
        if (_ocrOptions.AutoZone)
        {
            return AutoZoneOcr(page_image, page_reference, requires_image_copy, using_pdf_words, pdf_words, out page_words, ref processing_action, ref form_result);
        }

        return ManualZoneOcr(page_image, page_reference, using_pdf_words, pdf_words, out page_words, ref processing_action, ref form_result);
    }

    private bool AutoZoneOcr(
        ImageX page_image, IFilePageReference page_reference,
        bool requires_image_copy,
        bool using_pdf_words, List<RecognitionWord> pdf_words,
        out RecognitionWord[] page_words, ref OcrProcessingActions processing_action, ref AdhocOcrTemplateDialogResult form_result)
    {
        // The out value is set before the engine call so that the early false return still assigns
        // it.
        page_words = Array.Empty<RecognitionWord>();

        // Chooses between the copying and the destructive engine call, according to whether the
        // caller still needs the image after recognition.
        var recognition_words = requires_image_copy ? _imageGear.PerformOcrRecognitionOnImageX(_imagXpress, page_image, _recognitionOptions)
                                    : _imageGear.PerformOcrRecognitionOnImageXDestructive(_imagXpress, page_image, _recognitionOptions);
        if (recognition_words == null)
        {
            return false;
        }

        page_words = recognition_words;

        if (using_pdf_words)
        {
            page_words = PdfText.MergeOcrAndPdfRecognitionWords(page_words, pdf_words, _logger).ToArray();
        }

        // When the verifier returns an action other than None, the page's words are discarded but
        // the method still returns true.
        if (_ocrOptions.CorrectText)
        {
            processing_action = _ocrWordVerifier.VerifyOcrWords(page_reference.Path, page_reference.PageNumber, _ocrOptions.ConfidenceThreshold, ref page_words);
            if (processing_action != OcrProcessingActions.None)
            {
                page_words = Array.Empty<RecognitionWord>();
            }
        }

        return true;
    }

    private bool ManualZoneOcr(
        ImageX page_image, IFilePageReference page_reference,
        bool using_pdf_words, List<RecognitionWord> pdf_words,
        out RecognitionWord[] page_words, ref OcrProcessingActions processing_action, ref AdhocOcrTemplateDialogResult form_result)
    {
        page_words = Array.Empty<RecognitionWord>();

        // The selector may change form_result while it supplies the zones.
        var zone_locations = _manualOcrZoneSelector.GetManualOcrZones(page_reference.Path, page_reference.PageNumber, ref form_result);
        int zone_index = 0;
        // The loop stops after the first zone whose verifier action is not None; words from
        // earlier zones are kept.
        while (zone_index < zone_locations.Count && processing_action == OcrProcessingActions.None)
        {
            try
            {
                // Each zone is reloaded from the page's file, cropped to its rectangle, so each
                // crop is recognised alone and disposed in the finally block.
                page_image = ImageX.FromFile(_imagXpress, page_reference.Path, page_reference.PageNumber, new LoadOptions { CropRectangle = zone_locations[zone_index] });

                var word_group = _imageGear.PerformOcrRecognitionOnImageX(_imagXpress, page_image, _recognitionOptions);
                // A null result returns false at once; the zones still left are skipped and the
                // finally block still runs.
                if (word_group == null)
                {
                    return false;
                }

                // Shifts each word by the zone's top-left corner so the zone's words line up with
                // page coordinates and with the PDF words.
                Array.ForEach(word_group, w => w.Offset(zone_locations[zone_index].Location));

                if (using_pdf_words)
                {
                    // Only the PDF words that fall within this zone are merged, so text outside
                    // the selected zones never appears in the result.
                    var zone_pdf_words = PdfText.LimitWordsToZone(pdf_words ?? new List<RecognitionWord>(), zone_locations[zone_index]);
                    word_group = PdfText.MergeOcrAndPdfRecognitionWords(word_group, zone_pdf_words, _logger).ToArray();
                }

                if (_ocrOptions.CorrectText)
                {
                    processing_action = _ocrWordVerifier.VerifyOcrWords(page_reference.Path, page_reference.PageNumber, _ocrOptions.ConfidenceThreshold, ref word_group);
                    if (processing_action != OcrProcessingActions.None)
                    {
                        word_group = Array.Empty<RecognitionWord>();
                    }
                }

                // Words are added in zone order.
                page_words = page_words.Concat(word_group).ToArray();
            }
            finally
            {
                page_image?.Dispose();
            }

            zone_index++;
        }

        // With no zones the method returns true with an empty word array.
        return true;
    }
}
