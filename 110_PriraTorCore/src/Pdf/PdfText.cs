/*
 * Reads the text layer of one PDF page, converts its words from PDF points into pixel-based
 * recognition words, and merges those with OCR words. ExtractPageText opens the file, applies the
 * page's extra rotation and returns PdfWords. PdfToRecognitionWords scales every letter box by
 * dpi/72. ExtractRecognitionWordsFromPdf chains extraction, optional Unicode simplification,
 * sorting, removal of consecutive duplicates and joining of touching words, in that order.
 * MergeOcrAndPdfRecognitionWords then appends to the PDF word list the OCR words that the text
 * layer does not already cover. The remaining helpers flatten words into a letter stream with
 * spaces and line delimiters, or clip words to a rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents;
using PriraTor.Drawing.Extensions;
using PriraTor.Pdf.Text;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.Core.Pdf
{
    public static class PdfText
    {
        /// <summary>
        /// Writes two JSON values back to back into one file: first a single string of the page
        /// text, then the sorted recognition words. A reader must therefore handle two concatenated
        /// top-level values rather than one document. When target_file is null or empty, the page
        /// is still extracted but nothing is written.
        /// </summary>
        public static void ExtractPageTextToJson(PdfPageSource pdf_page, int dpi, string target_file, IMemoryServices memory_services, ILogger logger)
        {
            List<PdfWord> pdf_words = ExtractPageText(pdf_page, memory_services, logger);

            if (!string.IsNullOrEmpty(target_file))
            {
                using (StreamWriter file = File.CreateText(target_file))
                {
                    JsonSerializer serializer = new() { Formatting = Formatting.Indented };

                    // Each word's letters are concatenated and the words are joined with single
                    // spaces, giving one flat string with no line structure.
                    string pdf_text = string.Join(" ", pdf_words.Select(w => new string(w.Letters.Select(l => l.Value).ToArray())));
                    serializer.Serialize(file, pdf_text);

                    // The same dpi is used for both axes. For example, 300 dpi gives a scale of
                    // 300/72 ≈ 4.17 on each axis.
                    List<RecognitionWord> recognition_words = PdfToRecognitionWords(pdf_words, new Size(dpi, dpi));
                    RecognitionWord.SortWords(recognition_words);
                    serializer.Serialize(file, recognition_words);
                }

            }
        }

        // Extracts all text words in the Pdf page into a lits of PdfWords and return them
        internal static List<PdfWord> ExtractPageText(PdfPageSource pdf_page, IMemoryServices memory_services, ILogger logger)
        {
            // Any failure while opening, loading or extracting is logged and turns into an empty
            // list, so callers cannot tell an unreadable page from a page without text. The
            // finally block frees memory on both paths.
            try
            {
                using FileStream file = File.OpenRead(pdf_page.Path);
                var pdf = PdfFactory.LoadMivozaDocument(file, logger);
                // PageNumber is 1-based and the Pages collection is 0-based.
                var pdf_document_page = pdf.Pages[pdf_page.PageNumber - 1];

                // The source's transform rotation is added to the page's own rotation before
                // extraction, so the returned letter positions come from the rotated page.
                pdf_document_page.Rotation += pdf_page.TransformRotation;

                return pdf_document_page.ExtractText();
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return [];
            }
            finally
            {
                memory_services.FreeUnusedMemory();
            }
        }

        /// <summary>
        /// PDF coordinates are in points, 72 per inch, so multiplying by dpi/72 turns them into
        /// pixels. At 144 dpi the scale is 2, and a left edge at 10.3 pt becomes 20.6, which rounds
        /// to 21.
        /// </summary>
        public static List<RecognitionWord> PdfToRecognitionWords(List<PdfWord> pdf_words, Size dpi)
        {
            double x_scale = Convert.ToDouble(dpi.Width) / Convert.ToDouble(72);
            double y_scale = Convert.ToDouble(dpi.Height) / Convert.ToDouble(72);

            return pdf_words.Select(pdf_word => PdfToRecognitionWord(pdf_word, x_scale, y_scale)).ToList();
        }

        /// <summary>
        /// Every letter gets Confidence 100. MergeOcrAndPdfRecognitionWords uses that value as the
        /// mark of a trustworthy letter. Box edges and the baseline are rounded away from zero, so
        /// 2.5 becomes 3, not 2. FontSize is copied without scaling.
        /// </summary>
        private static RecognitionWord PdfToRecognitionWord(PdfWord pdf_word, double x_scale, double y_scale)
        {
            RecognitionWord word = new();

            word.Letters.AddRange(pdf_word.Letters.Select(pdf_letter =>
            new RecognitionLetter
            {
                Character = pdf_letter.Value,
                Confidence = 100,
                Area = Rectangle.FromLTRB(
                    Convert.ToInt32(Math.Round(pdf_letter.Bounds.Left * x_scale, MidpointRounding.AwayFromZero)),
                    Convert.ToInt32(Math.Round(pdf_letter.Bounds.Top * y_scale, MidpointRounding.AwayFromZero)),
                    Convert.ToInt32(Math.Round(pdf_letter.Bounds.Right * x_scale, MidpointRounding.AwayFromZero)),
                    Convert.ToInt32(Math.Round(pdf_letter.Bounds.Bottom * y_scale, MidpointRounding.AwayFromZero))),
                FontFamily = pdf_letter.Font.Name,
                FontBold = pdf_letter.Font.Bold,
                FontItalic = pdf_letter.Font.Italic,
                FontSize = pdf_letter.Font.Size,
                BaseLine = Convert.ToInt32(Math.Round(pdf_letter.BaseLine * y_scale, MidpointRounding.AwayFromZero)),
                Source = LetterSource.PdfTextLayer
            }));

            return word;
        }

        /// <summary>
        /// Walks the words in their current order and folds each run of touching, identically
        /// styled words into one word. It calls First on the list, so it needs at least one
        /// element. ExtractRecognitionWordsFromPdf checks that before calling it.
        /// </summary>
        private static IEnumerable<RecognitionWord> CombineAdjacentWordsWithEqualProperties(IList<RecognitionWord> words)
        {
            RecognitionWord current_word = words.First();

            foreach (RecognitionWord next_word in words.Skip(1))
            {
                // Each next word is compared with the word built so far, so a chain A-B-C joins
                // into one word when each piece touches the one before it.
                if (WordsAreAdjacentWithEqualProperties(current_word, next_word))
                    current_word = CombineWords(current_word, next_word);
                else
                {
                    yield return current_word;
                    current_word = next_word;
                }
            }

            yield return current_word;
        }

        /// <summary>
        /// The combined word has only the letters of both inputs, word1's first. Nothing else from
        /// either word is copied.
        /// </summary>
        private static RecognitionWord CombineWords(RecognitionWord word1, RecognitionWord word2)
        {
            RecognitionWord word = new();

            word.Letters.AddRange(word1.Letters);
            word.Letters.AddRange(word2.Letters);

            return word;
        }

        /// <summary>
        /// Words count as adjacent only when the baselines match exactly, word1's right edge equals
        /// word2's left edge pixel for pixel, and the font size, bold, italic and family all match.
        /// If word1 ends in a whitespace letter, the pair is never joined.
        /// </summary>
        private static bool WordsAreAdjacentWithEqualProperties(RecognitionWord word1, RecognitionWord word2)
        {
            if (word1.BaseLine == word2.BaseLine && word1.Area.Right == word2.Area.Left && word1.FontSize == word2.FontSize
                && word1.FontBold == word2.FontBold && word1.FontItalic == word2.FontItalic && word1.FontFamily == word2.FontFamily)
                return !char.IsWhiteSpace(word1.Letters.Last().Character);
            return false;
        }

        /// <summary>
        /// The order of the steps matters. Sorting comes before duplicate removal because that
        /// removal compares only neighbouring words. The joining pass also compares only neighbours
        /// in sorted order. A null source or a page with no extracted words returns an empty list.
        /// </summary>
        public static List<RecognitionWord> ExtractRecognitionWordsFromPdf(this PdfPageSource? source_page, Size dpi, RecognitionWordSortMode sort_mode,
bool simplfy_unicode_characters, IMemoryServices memory_services, ILogger logger)
        {
            if (source_page is null)
                return [];

            List<PdfWord> pdf_words = ExtractPageText(source_page, memory_services, logger);

            if (pdf_words.Count == 0)
                return [];

            List<RecognitionWord> words = PdfText.PdfToRecognitionWords(pdf_words, dpi);

            if (simplfy_unicode_characters)
                RecognitionWord.SimplifyUnicodeCharacters(words);

            RecognitionWord.SortWords(words, sort_mode);

            words = RemoveDuplicateRecognitionWords(words);

            // The count check keeps the empty list away from
            // CombineAdjacentWordsWithEqualProperties, which needs a first element.
            return (words.Count > 0) ? CombineAdjacentWordsWithEqualProperties(words).ToList() : words;
        }

        /// <summary>
        /// Keeps the first word, then drops each word that repeats the last kept word. A word
        /// repeats it when it has the same letter count and the same text, and the kept word's area
        /// mostly covers it. Only neighbouring words are compared, so copies separated by another
        /// word all survive.
        /// </summary>
        public static List<RecognitionWord> RemoveDuplicateRecognitionWords(List<RecognitionWord> words)
        {
            List<RecognitionWord> unique_words = [];

            if (words.Count > 0)
            {
                RecognitionWord lastWord = words.First();

                unique_words.Add(lastWord);

                for (int i = 1; i < words.Count; i++)
                {
                    RecognitionWord word = words[i];

                    // For example, two "Total" words at nearly the same box in sequence keep only
                    // the first. A "Total" followed by "Totals", or one placed elsewhere on the
                    // page, is kept.
                    if (lastWord.Letters.Count != word.Letters.Count || lastWord.Text != word.Text || !(lastWord.Area.MostlyCovers(word.Area)))
                    {
                        lastWord = word;
                        unique_words.Add(lastWord);
                    }
                }
            }

            return unique_words;
        }

        /// <summary>
        /// Joins the words into one letter list. A space goes between words on the same line, and
        /// the line_delimiter letters go between lines. Each word is compared with the word just
        /// before it, not with the first word of its line. A maximum_lines_to_return of zero or
        /// less means no limit. An empty input returns an empty list.
        /// </summary>
        public static List<RecognitionLetter> FlatternToLettersWithWhitespace(IReadOnlyList<RecognitionWord> words, int maximum_lines_to_return, string line_delimiter)
        {
            List<RecognitionLetter> letters = new();

            if (!words.Any())
                return letters;

            RecognitionWord word_on_most_recent_line = words.First();
            letters.AddRange(word_on_most_recent_line.Letters);
            int number_of_new_lines_found = 1;

            foreach (RecognitionWord word in words.Skip(1))
            {
                if (word_on_most_recent_line.IsOnSameLineAs(word))
                    letters.Add(RecognitionLetter.CreateSpace);
                else
                {
                    number_of_new_lines_found++;

                    if (maximum_lines_to_return > 0 && number_of_new_lines_found > maximum_lines_to_return)
                        return letters;

                    letters.AddRange(RecognitionLetter.CreateNewLine(line_delimiter));
                }

                letters.AddRange(word.Letters);
                word_on_most_recent_line = word;
            }

            return letters;
        }

        /// <summary>
        /// Returns the caller's pdf_words list itself, with OCR words appended to it. It also
        /// changes the Letters of some OCR words in place. If either side is null or empty, the
        /// other side is returned alone, and a null pdf list with no OCR words gives a new empty
        /// list.
        /// </summary>
        public static List<RecognitionWord> MergeOcrAndPdfRecognitionWords(this IReadOnlyList<RecognitionWord> ocr_words, List<RecognitionWord> pdf_words, ILogger logger)
        {
            if (ocr_words is null || ocr_words.Count == 0)
            {
                if (pdf_words is null || pdf_words.Count == 0)
                    logger.LogInformation("No ocr or pdf text found");
                else
                    logger.LogInformation($"Using {pdf_words.Count} pdf text layer words only (no ocr layer found)");

                return pdf_words ?? [];
            }

            if (pdf_words is null || pdf_words.Count == 0)
            {
                logger.LogInformation($"Using {ocr_words.Count()} ocr layer words only (no pdf text layer found)");
                return ocr_words.ToList();
            }

            logger.LogInformation($"Merging {pdf_words.Count} pdf text layer words with {ocr_words.Count()} ocr words");

            // Find words made up of characters that are not allowed in a valid PDF text layer, control characters and private use characters
            RecognitionWord[] pdf_invalid_words = pdf_words.Where(pdf_word => pdf_word.Text.All(CharShouldBeIgnored)).ToArray();

            // A word is invalid only when every character in its Text is a control or private-use
            // character. A word with empty Text also qualifies, because All is true on an empty
            // sequence.
            if (pdf_invalid_words.Length > 0)
            {
                // Above 2 percent invalid words, the whole text layer is dropped. For example, 3
                // of 100 words is 3 percent and gives OCR words only. Exactly 2 of 100 is not
                // above the limit, so a warning is logged and the merge continues.
                if (((double)pdf_invalid_words.Length / pdf_words.Count * 100) > 2)
                {
                    logger.LogWarning($"Using {ocr_words.Count()} ocr layer words only (pdf text layer contains {pdf_invalid_words.Length} invalid words from {pdf_words.Count} words that contain one or more control or private use area characters. This document is not a valid PDF and has most likely been produced incorrectly)");
                    return ocr_words.ToList();
                }
                else
                    logger.LogWarning($"Pdf text layer contains {pdf_invalid_words.Length} invalid words from {pdf_words.Count} words that contain one or more control or private use area characters. This document may not be a valid PDF and has possibly been produced incorrectly)");
            }

            // An OCR word matches when some PDF word's area mostly covers it. Only the OCR words
            // that no PDF word matches are considered further.
            List<RecognitionWord> unmatched_ocr_words = ocr_words.Where(ocr_word => !pdf_words.Any(p => p.Area.MostlyCovers(ocr_word.Area))).ToList();

            // Find OcrWords that will be kept
            List<RecognitionWord> keep_words = [.. SelectUnmatchedOcrWordsToKeep(unmatched_ocr_words)];

            // Find the rest, these will be suspects
            List<RecognitionWord> suspect_words = unmatched_ocr_words.Except(keep_words).ToList();

            // Find suspect words that are nearby a kept ocr word, these will also be kept as they may be part of the PDF
            List<RecognitionWord> words_near_to_good_ocrs = suspect_words.Where(suspect_word => keep_words.Any(keep_word => WordsAreClose(suspect_word, keep_word))).ToList();

            // Find ocr words that are mostly covered by pdf text but not completely
            List<RecognitionWord> covered_ocr_words = keep_words.Where(ocr_word => pdf_words.Any(pdf_word => ocr_word.Area.MostlyCovers(pdf_word.Area))).ToList();

            // These are kept OCR words whose own area mostly covers a PDF word, the reverse
            // direction of the match test above. Such a word can overlap the text layer without
            // being matched by it.
            if (covered_ocr_words.Any())
            {
                logger.LogInformation("Attempting to separate the following partially covered OCR Words:");

                foreach (RecognitionWord ocr_word in covered_ocr_words)
                {
                    RecognitionWord[] covering_pdf_words = pdf_words.Where(pdf_word =>
                                                              ocr_word.Area.MostlyCovers(pdf_word.Area)).ToArray();

                    logger.LogInformation(ocr_word.Text + " is mostly covered by '" +
                                          string.Join("', '", covering_pdf_words.Select(w => w.Text)) + "'");

                    List<Rectangle> intersects = covering_pdf_words.Select(pdf_word => Rectangle.Intersect(pdf_word.Area, ocr_word.Area)).ToList();

                    // Adds up the areas of the overlaps between the OCR word and each covering PDF
                    // word. The loop below then subtracts each pairwise overlap between those
                    // pieces once.
                    int ocr_word_and_covering_pdf_words_total_area = intersects.Sum(rect => rect.Height * rect.Width);

                    // Recalculate the ocr_word_and_covering_pdf_words_total_area to account for areas that overlap
                    for (int i = 0; i < intersects.Count; i++)
                        for (int j = i + 1; j < intersects.Count; j++)
                            if (intersects[i].IntersectsWith(intersects[j]))
                            {
                                Rectangle overlap = Rectangle.Intersect(intersects[i], intersects[j]);
                                ocr_word_and_covering_pdf_words_total_area -= overlap.Height * overlap.Width;
                            }

                    int ocr_word_total_area = (ocr_word.Area.Height * ocr_word.Area.Width);

                    // The word is removed when the covered area is at least half its area. For
                    // example, a 100×20 OCR word has area 2000, and 1200 covered pixels give 2400
                    // ≥ 2000, so it is removed.
                    if (ocr_word_and_covering_pdf_words_total_area * 2 >= ocr_word_total_area)
                    {
                        logger.LogInformation("Removing covered word");
                        keep_words.Remove(ocr_word);
                    }
                    else
                    {
                        // Find the overlapping letters
                        List<RecognitionLetter> overlapping_words = ocr_word.Letters.Where(ocr_letter => pdf_words.Any(pdf_word => pdf_word.Area.MostlyCovers(ocr_letter.Area))).ToList();

                        // If all letters are covered then remove the word
                        if (overlapping_words.Count == ocr_word.Letters.Count)
                        {
                            logger.LogInformation("Removing covered word (all letters covered)");
                            keep_words.Remove(ocr_word);
                        }
                        else if (overlapping_words.Count == 0)
                        {
                            logger.LogInformation("No letters of OCR word " + ocr_word.Text + " are covered, keeping whole word");
                        }
                        else
                        {
                            // Remove the letters that are covered from the word
                            overlapping_words.ForEach(letter => ocr_word.Letters.Remove(letter));
                            // The cache is cleared after the letters change and before the word's
                            // Text is logged and checked.
                            ocr_word.ClearCache();

                            // If remaining letters represents a useful match, keep it     
                            if (ocr_word.Letters.Count > 1 || ocr_word.Letters.Any(letter => letter.Confidence == 100))
                            {
                                logger.LogInformation("Leaving remaining letters of OCR word " + ocr_word.Text);
                            }
                            else
                            {
                                // The remaining word is probably nonsense, add to suspect list instead
                                suspect_words.Add(ocr_word);
                                keep_words.Remove(ocr_word);
                                logger.LogInformation("Adding to suspect remaining letters of OCR word " + ocr_word.Text);
                            }
                        }
                    }
                }
            }

            // words_near_to_good_ocrs was found before the covered-word pass, using keep_words as
            // it stood then. Its words are appended even if the nearby kept word was removed
            // above.
            pdf_words.AddRange(keep_words);
            pdf_words.AddRange(words_near_to_good_ocrs);

            // Suspect words rescued by being near a kept word are removed from the suspect list,
            // so only the excluded ones are logged below.
            suspect_words = suspect_words.Except(words_near_to_good_ocrs).ToList();

            if (keep_words.Any())
            {
                logger.LogInformation("Kept the following OCR Words:");

                keep_words.ToList().ForEach(word => logger.LogInformation(word.ToString()));
            }

            if (words_near_to_good_ocrs.Any())
            {
                logger.LogInformation("Included low quality OCR Words that are near kept words:");

                words_near_to_good_ocrs.ForEach(word => logger.LogInformation(word.ToString()));
            }

            if (suspect_words.Any())
            {
                logger.LogInformation("Excluded suspect OCR words:");

                suspect_words.ForEach(word => logger.LogInformation(word.ToString()));
            }

            return pdf_words;
        }

        /// <summary>
        /// Letters in the Control or PrivateUse Unicode categories mark text-layer words as invalid
        /// in MergeOcrAndPdfRecognitionWords.
        /// </summary>
        private static bool CharShouldBeIgnored(char c)
        {
            var category = CharUnicodeInfo.GetUnicodeCategory(c);

            if (category is UnicodeCategory.Control or UnicodeCategory.PrivateUse)
                return true;

            return false;
        }

        /// <summary>
        /// The result is lazy. Its caller copies it into a list at once, so later changes to
        /// unmatched_words do not alter the kept set.
        /// </summary>
        private static IEnumerable<RecognitionWord> SelectUnmatchedOcrWordsToKeep(List<RecognitionWord> unmatched_words)
        {
            // Select ocr_words that have multiple letters and contain at least one letter that was recognised with 100% confidence
            return unmatched_words.Where(word => word.Letters.Count > 1 && word.Letters.Any(letter => letter.Confidence == 100));
        }

        /// <summary>
        /// Words on different lines are never close. On the same line, the gap between the nearer
        /// edges is compared with twice the widest width-to-font-size ratio in word1, multiplied by
        /// the average font size of both words' letters. For example, a ratio of 0.6 and an average
        /// size of 10 allow gaps under 12. Overlapping words give a negative gap and count as
        /// close.
        /// </summary>
        private static bool WordsAreClose(RecognitionWord word1, RecognitionWord word2)
        {
            if (!word1.IsOnSameLineAs(word2))
                return false;

            // Find the maximum width of a letter relative to its font_size
            double max_missing_letter_width = word1.Letters.Max(letter => letter.Area.Width / letter.FontSize);

            // Find the distance between the words
            int distance = word1.Left < word2.Left ? word2.Left - word1.Area.Right : word1.Left - word2.Area.Right;

            // Find the maximum distance the words can be away from each other, add twice the width of a missing letter for safety
            double size = (max_missing_letter_width * 2) * word1.Letters.Concat(word2.Letters).Average(letter => letter.FontSize);

            return distance < size;
        }

        /// <summary>
        /// Returns copies, so the input words are left unchanged. A word is included when its box
        /// intersects the zone. The copy keeps only the letters whose boxes the zone mostly covers.
        /// A word with no such letters is left out.
        /// </summary>
        public static List<RecognitionWord> LimitWordsToZone(this List<RecognitionWord> words, Rectangle zone)
        {
            List<RecognitionWord> covered_words = new();

            foreach (RecognitionWord word in words.Where(word => word.Area.IntersectsWith(zone)))
            {
                List<RecognitionLetter> covered_letters = word.Letters.Where(letter => zone.MostlyCovers(letter.Area)).ToList();

                if (covered_letters.Count > 0)
                {
                    RecognitionWord covered_word = word.DeepClone();
                    covered_word.Letters = covered_letters;
                    covered_words.Add(covered_word);
                }
            }

            return covered_words;
        }
    }
}
