/*
 * Turns OCR word lists into plain text. TextLinesFromOcrWords joins word texts into line strings
 * and breaks after each word that is not Inline. The file-based RecogniseText clamps the crop
 * rectangle to the page, loads the page image cropped to it, and passes the image to the
 * image-based overload. That overload runs OCR through the lazily created engines. In PdfTextFirst
 * mode, any PDF words are limited to the area, shifted, merged with the OCR words and flattened;
 * otherwise ReturnLinesFromRecognitionWords builds the letters. Both overloads log any exception
 * and return Success false.
 */
using System.Drawing;
using System.Numerics;
using System.Text;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents;
using PriraTor.Core.Images;
using PriraTor.Core.Pdf;
using PriraTor.Core.Recognition.Text;
using PriraTor.Ocr;
using PriraTor.Recognition.Text;
using PriraTor.Collections.Extensions;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing.Extensions;
using PriraTor.Images;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition;

public static class GenericOcr
{
    /// <summary>
    /// Example: words 'a' (Inline), 'b' (NewLine) and 'c' (Inline) give ["a b", "c"].
    /// </summary>
    public static List<string> TextLinesFromOcrWords(RecognitionWord[] ocr_words)
    {
        var all_word_lines = new List<String>(40);

        // Assemble the words
        StringBuilder whole_line = new StringBuilder(1024);

        for (int i = 0, il = ocr_words.Length; i < il; i++)
        {
            RecognitionWord?recognised_word = ocr_words[i];

            // A blank word adds no text but still takes part in the line break check below.
            if (!string.IsNullOrWhiteSpace(recognised_word.Text))
            {
                if (whole_line.Length > 0)
                {
                    whole_line.Append(" ");
                }

                whole_line.Append(recognised_word.Text.Trim());
            }

            // Any word type other than Inline closes the current line, even a blank word, so an
            // empty string can be added to the result.
            if (recognised_word.Type != OcrWordTypes.Inline)
            {
                all_word_lines.Add(whole_line.ToString());
                whole_line.Clear();
            }
        }

        // A trailing line that no breaking word closed is kept; an empty buffer adds nothing.
        if (whole_line.Length > 0)
        {
            all_word_lines.Add(whole_line.ToString());
            whole_line.Clear();
        }

        return all_word_lines;
    }

    /// <summary>
    /// Builds one flat letter list, with a space letter between words on a line and the delimiter's
    /// letters after each NewLine or Paragraph word; a limit of zero or below means no limit, and
    /// one trailing delimiter is stripped at the end.
    /// </summary>
    private static List<RecognitionLetter> ReturnLinesFromRecognitionWords(RecognitionWord[] recognition_words,
        int maximum_lines_to_return, string line_delimiter)
    {
        var built_lines = new List<RecognitionLetter>();
        // True right after a line break, so the next word is not preceded by a space.
        bool add_space_to_line = false;

        bool accumulated_all_relevant_lines = false;
        int line_count = 1;

        for (int i = 0, il = recognition_words.Length; i < il && accumulated_all_relevant_lines == false; i++)
        {
            RecognitionWord recognised_word = recognition_words[i];

            if (string.IsNullOrWhiteSpace(recognised_word.Text) == false)
            {
                // No space goes before the first letter, and none directly after a line break.
                if (built_lines.Any() && !add_space_to_line)
                {
                    built_lines.Add(RecognitionLetter.CreateSpace);
                }

                built_lines.AddRange(recognised_word.Letters);
            }

            add_space_to_line = recognised_word.Type == OcrWordTypes.NewLine;
            add_space_to_line |= recognised_word.Type == OcrWordTypes.Paragraph;

            if (add_space_to_line == true)
            {
                built_lines.AddRange(RecognitionLetter.CreateNewLine(line_delimiter));
                line_count++;
            }

            // Example: with a limit of 2, the second break raises line_count to 3 and ends the
            // loop; the delimiter that break added is removed below.
            if (line_count > maximum_lines_to_return && maximum_lines_to_return > 0)
            {
                accumulated_all_relevant_lines = true;
            }
        }

        if (!string.IsNullOrEmpty(line_delimiter))
        {
            // One character per letter, so the text length equals the letter count; the delimiter
            // test ignores case.
            string full_string = new(built_lines.Select(letter => letter.Character).ToArray());

            if (full_string.EndsWith(line_delimiter, StringComparison.InvariantCultureIgnoreCase))
            {
                // Removing letters until the count equals this length drops exactly the
                // delimiter's letters, e.g. 10 letters ending in a 2-character delimiter are cut
                // to 8.
                int remaining_length = full_string.Length - line_delimiter.Length;
                while (built_lines.Count > remaining_length)
                {
                    built_lines.RemoveAt(built_lines.Count - 1);
                }
            }
        }

        return built_lines;
    }

    /// <summary>
    /// The crop rectangle is passed on as the area on the page, so PDF words are later matched to
    /// the same region the image was cropped to.
    /// </summary>
    internal static RecogniseTextResult RecogniseText(IFilePageReference page_reference,
        PriraTorOcrOptions ocr_options, ExtractPdfTextModes extract_pdf_text_mode, PdfPageSource pdf_source_page,
        Rectangle crop_rectangle, String new_line_delimiter, LazyDisposable<ImageOcrRecognition> lazy_imagegear, LazyDisposable<ImagXpress> lazy_imagxpress, IMemoryServices memory_services, ILogger logger)
    {
        try
        {
            if (!crop_rectangle.IsEmpty)
            {
                var page_image_info = ImageInfoQuery.GetImageInfo(lazy_imagxpress.Value, page_reference, logger);
                // The page bounds are one less than the image size, e.g. 999 by 799 for a 1000 by
                // 800 page; a crop fully outside them intersects to an empty rectangle.
                var page_rectangle = new Rectangle(0, 0, page_image_info.ImageWidth - 1, page_image_info.ImageHeight - 1);
                crop_rectangle = Rectangle.Intersect(crop_rectangle, page_rectangle);
            }

            LoadOptions load_options = new LoadOptions {CropRectangle =  crop_rectangle};

            logger.LogInformation($"Loading image file: '{page_reference.Path}' Page={page_reference.PageNumber}; Area={crop_rectangle}");
            using ImageX image = ImageX.FromFile(lazy_imagxpress.Value, page_reference.Path, page_reference.PageNumber, load_options);

            // The using declaration disposes the image after the inner call returns.
            return RecogniseText(image, ocr_options, false, extract_pdf_text_mode, pdf_source_page,
                crop_rectangle, new_line_delimiter, lazy_imagegear, lazy_imagxpress, memory_services, logger);
        }
        catch (Exception exc)
        {
            // A failure here, including loading the image, is logged and reported as Success false
            // instead of being thrown.
            logger.LogError("{ex}", exc);
        }

        return new RecogniseTextResult {Success = false};
    }

    internal static RecogniseTextResult RecogniseText(ImageX image, PriraTorOcrOptions ocr_options,
        bool locate_zones,
        ExtractPdfTextModes extract_pdf_text_mode, PdfPageSource? pdf_source_page, Rectangle area_on_page,
        String new_line_delimiter, LazyDisposable<ImageOcrRecognition> lazy_imagegear, LazyDisposable<ImagXpress> lazy_imagxpress, IMemoryServices memory_services, ILogger logger)
    {
        try
        {
            ocr_options.MakeValid();

            // Fastest maps to speed over accuracy; every other performance mode maps to accuracy
            // over speed.
            OcrRecognitionOptions recognition_properties = OcrRecognitionOptions.Create(ocr_language: ocr_options.Language) with
            {
                PerformanceTradeoff = ocr_options.Performance == RecognitionPerformanceModes.Fastest
                    ? OcrPerformanceTradeoffs.SpeedOverAccuracy
                    : OcrPerformanceTradeoffs.AccuracyOverSpeed,
            };

            // The X and Y resolutions read here size the PDF text extraction below.
            ImageInfo image_info = ImageInfoQuery.GetImageInfo(image, logger);

            // A null result skips both branches and ends in Success false.
            RecognitionWord[]? recognition_words = lazy_imagegear.Value.PerformOcrRecognitionOnImageXDestructive(lazy_imagxpress.Value, image, recognition_properties);

            if (recognition_words != null)
            {
                // PDF text is fetched only in PdfTextFirst mode; resolutions are rounded half to
                // even, e.g. 300.5 becomes 300.
                List<RecognitionWord>? pdf_words = extract_pdf_text_mode == ExtractPdfTextModes.PdfTextFirst ?
                    PdfText.ExtractRecognitionWordsFromPdf(pdf_source_page, new Size(Convert.ToInt32(Math.Round(image_info.ResolutionX, MidpointRounding.ToEven)), Convert.ToInt32(Math.Round(image_info.ResolutionY, MidpointRounding.ToEven))), RecognitionWordSortMode.TopLine, true, memory_services, logger)
                    : null;

                // A null or empty PDF word list falls back to OCR-only text.
                if (pdf_words != null && pdf_words.Count > 0)
                {
                    if (!area_on_page.IsEmpty)
                    {
                        // The OCR ran on the cropped image, so PDF words are kept to the area and
                        // shifted by its inverted origin to match it.
                        pdf_words = PdfText.LimitWordsToZone(pdf_words, area_on_page);
                        Point offset = area_on_page.Location.Invert();
                        pdf_words.ForEach(word => word.Offset(offset));
                    }

                    List<RecognitionWord> merged_words = PdfText.MergeOcrAndPdfRecognitionWords(recognition_words,
                        pdf_words, logger);
                    var flattened_text_with_whitespace = PdfText.FlatternToLettersWithWhitespace(
                        merged_words, 0, new_line_delimiter);

                    return new RecogniseTextResult { Success = true, RecognisedText = new string(flattened_text_with_whitespace.Select(letter => letter.Character).ToArray()) };
                }

                logger.LogDebug("Extract lines from recognition words");
                // A limit of zero keeps every line.
                var built_lines = ReturnLinesFromRecognitionWords(recognition_words,
                    maximum_lines_to_return: 0, new_line_delimiter);

                return new RecogniseTextResult { Success = true, RecognisedText = new string(built_lines.Select(letter => letter.Character).ToArray()) };
            }
        }
        catch (Exception exc)
        {
            logger.LogError("{ex}", exc);
        }
        return new RecogniseTextResult { Success = false };
    }

    /// <summary>
    /// Failed results are built without text, so their RecognisedText is the empty default.
    /// </summary>
    public class RecogniseTextResult
    {
        public bool Success { get; init; }

        public String RecognisedText { get; init; } = String.Empty;
    }
}
