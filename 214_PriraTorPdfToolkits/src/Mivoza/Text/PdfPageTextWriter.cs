/*
 * Writes the words of given lines onto a page as invisible text, spacing each word so that its
 * drawn width approaches the width it is expected to fill. Write measures every line first and
 * then writes. A null or empty line list succeeds without writing, and any exception in either
 * pass is logged and turned into false. Measuring works segment by segment. Words are measured in
 * the font of the segment's first word. Times New Roman segments too narrow to reach their widths
 * are retried in Courier, split into runs where Courier itself is too wide. Segments that are too
 * wide are shrunk one point at a time. Writing then places each word no further left than the end
 * of the previous one plus a space, and spreads any spare width as character spacing. Both passes
 * use the same limit of a third of a space from CalculateMinimumWidthForASpace, so changing it
 * shifts both.
 */
namespace PriraTor.Pdf.Toolkits.Mivoza.Text
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PriraTor.Pdf.Text;
    using Extensions;
    using Microsoft.Extensions.Logging;
    using Primitives.Extensions;

    public class PdfPageTextWriter
    {
        private readonly ILogger _logger;
        private readonly PdfPage _pdfPage;

        public PdfPageTextWriter(ILogger logger, PdfPage pdf_page)
        {
            _logger = logger;
            _pdfPage = pdf_page;
        }

        /// <summary>
        /// The false return is the only failure signal callers get; the exception itself goes only
        /// to the error log.
        /// </summary>
        public bool Write(PdfFormats pdf_format, IReadOnlyList<PdfLine> lines)
        {
            try
            {
                if (lines == null || !lines.Any())
                {
                    return true;
                }

                IReadOnlyList<PdfLineMeasurements> line_measurements = MeasureLines(lines);

                WriteTextToPdf(pdf_format, line_measurements);

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// A line whose segments all come back empty, for example because every word is whitespace,
        /// is left out, so fewer lines can be written than were given.
        /// </summary>
        private IReadOnlyList<PdfLineMeasurements> MeasureLines(IReadOnlyList<PdfLine> lines)
        {
            var line_measurements = new List<PdfLineMeasurements>();

            foreach (PdfLine line in lines)
            {
                IReadOnlyList<PdfLineSegmentMeasurements> segment_measurements = MeasureSegments(line.Segments);

                if (segment_measurements.Any())
                {
                    line_measurements.Add(new PdfLineMeasurements(segment_measurements));
                }
            }

            return line_measurements;
        }

        /// <summary>
        /// Gives zero, one or several measured segments per input segment. A segment split into
        /// Courier and original-font runs gives several, and one with only whitespace words gives
        /// none.
        /// </summary>
        private IReadOnlyList<PdfLineSegmentMeasurements> MeasureSegments(IReadOnlyList<PdfLineSegment> segments)
        {
            var segment_measurements = new List<PdfLineSegmentMeasurements>();

            foreach (PdfLineSegment segment in segments)
            {
                IReadOnlyList<PdfWordMeasurements> segment_measurement = MeasureSegment(segment);

                // Example: "hello", expected 30, measured 20, space 2.5. The widest it can reach
                // is 20 + 0.825 × 4 = 23.3, which is short of 30, so a Times New Roman segment is
                // retried in Courier.
                if (segment_measurement.Any(w => WordFontForcesTooMuchWhitespace(w)))
                {
                    // Every word in the retry takes the first word's family and style but keeps
                    // its own size, so the Courier segment is written in a single family.
                    PdfFont fixed_width_font = segment_measurement.First().Word.Font.CloneWithUpdatedFamily("Courier");
                    var fixed_width_word_segment = new PdfLineSegment(segment.Words.Select(w => w.CloneWithUpdatedFont(fixed_width_font, w.Font.Size)).ToArray());

                    IReadOnlyList<PdfWordMeasurements> fixed_width_font_measurements = MeasureSegment(fixed_width_word_segment);

                    // Courier replaces the whole segment only when none of its words becomes
                    // over-wide in Courier.
                    if (fixed_width_font_measurements.All(w => !WordFontForcesOverWideText(w)))
                    {
                        segment_measurement = fixed_width_font_measurements;
                    }
                    else if (fixed_width_font_measurements.Any(w => WordFontForcesOverWideText(w)))
                    {
                        // Otherwise words are grouped into runs by which font fits. A word uses
                        // Courier where Courier is not over-wide, and otherwise its original
                        // measurement. A new segment starts each time that choice flips, so each
                        // segment written has one font. Both lists line up index by index, since
                        // both come from the same words with whitespace filtered out.
                        var split_measurements = new List<PdfWordMeasurements>();
                        bool using_fixed_width_measurements = !WordFontForcesOverWideText(fixed_width_font_measurements.First());
                        split_measurements.Add(using_fixed_width_measurements ? fixed_width_font_measurements.First() : segment_measurement.First());

                        for (int segment_measurements_index = 1; segment_measurements_index < segment_measurement.Count; segment_measurements_index++)
                        {
                            if (using_fixed_width_measurements != !WordFontForcesOverWideText(fixed_width_font_measurements[segment_measurements_index]))
                            {
                                // Finished runs are added here. The last run becomes
                                // segment_measurement and is added below.
                                segment_measurements.Add(new PdfLineSegmentMeasurements(split_measurements.ToArray()));
                                split_measurements.Clear();

                                using_fixed_width_measurements = !using_fixed_width_measurements;
                            }

                            split_measurements.Add(using_fixed_width_measurements ? fixed_width_font_measurements[segment_measurements_index] : segment_measurement[segment_measurements_index]);
                        }

                        segment_measurement = split_measurements;
                    }
                }
                else
                {
                    // Shrinks over-wide segments one point at a time but never below 6. The new
                    // size is the first word's size floored, minus one, e.g. 10.5 goes to 9, 8, 7,
                    // 6. The loop stops once no word is over-wide or the size is 6 or less.
                    while (segment_measurement.Any() && segment_measurement.First().Word.Font.Size > 6d && segment_measurement.Any(w => WordFontForcesOverWideText(w)))
                    {
                        double new_font_size = Math.Floor(segment_measurement.First().Word.Font.Size) - 1d;
                        // Each pass resizes the original words and gives all of them the same
                        // size, even where their sizes differed.
                        PdfLineSegment resized_segment = new PdfLineSegment(segment.Words.Select(w => w.CloneWithUpdatedFont(w.Font, new_font_size)).ToArray());
                        segment_measurement = MeasureSegment(resized_segment);
                    }
                }

                if (segment_measurement.Any())
                {
                    segment_measurements.Add(new PdfLineSegmentMeasurements(segment_measurement));
                }
            }

            return segment_measurements;
        }

        /// <summary>
        /// Measures every non-whitespace word in the font resolved for the first word, including
        /// its size. A segment with no words makes First throw, which Write reports as false.
        /// </summary>
        private IReadOnlyList<PdfWordMeasurements> MeasureSegment(PdfLineSegment segment)
        {
            PdfFont pdf_font = segment.Words.First().Font;
            global::Mivoza.Pdf.Graphics.PdfFont text_font = _pdfPage.FontResolver.Resolve(pdf_font);

            if (text_font == null)
            {
                throw new NullReferenceException("returned font is not set");
            }

            // Spacing is zeroed so that widths are bare glyph widths; the writer sets its own
            // spacing on the font before drawing.
            text_font.CharacterSpacing = 0;
            text_font.TextRenderingMode = global::Mivoza.Pdf.Graphics.Text.PdfTextRenderingMode.Invisible;

            // The space width is taken in the same font and size and stored with each word. Both
            // width checks and the writer's spacing cap are scaled from it.
            double width_of_a_space = _pdfPage.GetTextWidth(" ", text_font);
            CalculateMinimumWidthForASpace(width_of_a_space);

            var word_measurements = new List<PdfWordMeasurements>();

            foreach (PdfWord word in segment.Words.Where(w => !string.IsNullOrWhiteSpace(w.Text)))
            {
                double text_width = _pdfPage.GetTextWidth(word.Text, text_font);
                word_measurements.Add(new PdfWordMeasurements(word, text_width, width_of_a_space));
            }

            return word_measurements;
        }

        private static double CalculateMinimumWidthForASpace(double space_width)
        {
            return 0.33 * space_width;
        }

        /// <summary>
        /// Only multi-character Times New Roman words can qualify. A single character gets no
        /// character spacing in the writer, so it cannot be stretched anyway.
        /// </summary>
        private static bool WordFontForcesTooMuchWhitespace(PdfWordMeasurements word_measurements)
        {
            PdfWord word = word_measurements.Word;

            if (word.Text.Length > 1)
            {
                double minimum_whitespace_width = CalculateMinimumWidthForASpace(word_measurements.WidthOfSpace) * (word.Text.Length - 1);
                return (word_measurements.Width + minimum_whitespace_width) < word.ExpectedWidth && string.Equals(word.Font.Name, "Times New Roman", StringComparison.InvariantCultureIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// Over-wide means the measured width is more than two thirds of a space beyond the
        /// expected width. For example, with expected 30 and space 3 the threshold is 32.01, so a
        /// width of 33 is over-wide and 32 is not.
        /// </summary>
        private static bool WordFontForcesOverWideText(PdfWordMeasurements word_measurements)
        {
            return word_measurements.Width > word_measurements.Word.ExpectedWidth + (word_measurements.WidthOfSpace - CalculateMinimumWidthForASpace(word_measurements.WidthOfSpace));
        }

        private void WriteTextToPdf(PdfFormats pdf_format, IReadOnlyList<PdfLineMeasurements> lines)
        {
            foreach (PdfLineMeasurements line in lines)
            {
                // x is the leftmost position where the next word may start. It restarts at zero on
                // each line, so words on different lines never push each other.
                double x = 0;

                foreach (PdfLineSegmentMeasurements segment in line.Segments)
                {
                    PdfFont pdf_font = segment.WordMeasurements.First().Word.Font;

                    foreach (PdfWordMeasurements word_measurements in segment.WordMeasurements)
                    {
                        PdfWord word = word_measurements.Word;

                        // A word that would overlap the previous word plus a space is pushed right
                        // to x.
                        double word_x = Math.Max(word.X, x);
                        PdfPoint text_location = new PdfPoint(word_x, word.Y);
               
                        double expected_width = word.ExpectedWidth;

                        // Example: x is 100, word.X is 95, expected 40, measured 30. word_x
                        // becomes 100 and the width shrinks to 35, so the right edge stays at 135.
                        if (word.X < word_x && word.ExpectedWidth > word_measurements.Width)
                        {
                            expected_width = word.ExpectedWidth - (word_x - word.X);
                        }

                        // With this floor, a word that is wider than expected still moves x on by
                        // its real width.
                        expected_width = Math.Max(expected_width, word_measurements.Width);

                        double character_spacing = 0;

                        if (word.Text.Length > 1)
                        {
                            // Spare width is spread over the gaps between characters and capped at
                            // a third of a space. For example, "hello" with expected 30, width 26
                            // and space 3 gives 4 / 4 = 1.0, clamped to 0.99.
                            character_spacing = (expected_width - word_measurements.Width) / System.Convert.ToDouble(word.Text.Length - 1);
                            character_spacing = character_spacing.Clamp(0d, CalculateMinimumWidthForASpace(word_measurements.WidthOfSpace));
                        }

                        // Each word keeps the family and style of its segment's first word but
                        // uses its own size. The with expression builds a copy.
                        pdf_font = pdf_font with { Size = word.Font.Size };

                        // The font is resolved for each word, since the spacing set on it differs
                        // from word to word.
                        global::Mivoza.Pdf.Graphics.PdfFont text_font = _pdfPage.FontResolver.Resolve(pdf_font);

                        if (text_font == null)
                        {
                            throw new NullReferenceException("returned pdf_font is not set");
                        }

                        text_font.CharacterSpacing = character_spacing;
                        text_font.TextRenderingMode = global::Mivoza.Pdf.Graphics.Text.PdfTextRenderingMode.Invisible;

                        // Auditor needs to see spaces for extract text to work for PDFA documents.
                        // Due to X position and CharacterSpacing calculations, we can end up with no spaces for most documents.
                        // Poppler (Auditor) only inserts a space character if it is at least 20% of the font size
                        // Solution: append a space for PDFA documents, this allows the invisible text to work in auditor, the
                        // extra text will be glossed over in auditor if the spaces are all adjusted correctly.   
                        if (pdf_format == PdfFormats.PdfA)
                        {
                            _pdfPage.WriteText(word.Text + " ", word.Baseline, text_location, text_font);
                        }
                        else
                        {
                            _pdfPage.WriteText(word.Text, word.Baseline, text_location, text_font);
                        }

                        // expected_width is a width, not a page position, so the next word's floor
                        // position is offset by word_x.
                        x = word_x + expected_width + word_measurements.WidthOfSpace;
                    }
                }
            }
        }
    }
}
