/*
 * Turns OCR words into PDF text lines. Each non-blank word becomes a PdfWord placed by the
 * position translator and then passed through every word translator in turn. Consecutive words
 * with the same font form a segment, and segments form a line. A line ends at an end-of-block or
 * end-of-paragraph word, at the last word, or when the next word starts left of the current word's
 * right edge.
 */
using PdfWord = PriraTor.Pdf.Toolkits.Mivoza.Text.PdfWord;
using PriraTor.Core.Pdf;
using PriraTor.Pdf;
using PriraTor.Pdf.Text;
using PriraTor.Pdf.Toolkits.Mivoza.Text;
using PriraTor.Recognition.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class RecognitionToPdfWordTranslator
{
    private readonly IPdfWordPositionTranslator _positionTranslator;

    /// <summary>
    /// Applied in array order, each translator receiving the previous one's result.
    /// </summary>
    private readonly IReadOnlyList<IPdfWordTranslator> _wordTranslators;

    public RecognitionToPdfWordTranslator(IPdfWordPositionTranslator position_translator,
                                          params IPdfWordTranslator[] word_translators)
    {
        _positionTranslator = position_translator;
        _wordTranslators = word_translators;
    }

    public IReadOnlyList<PdfLine> Translate(IReadOnlyList<RecognitionWord> words)
    {
        if (!words.Any())
        {
            return Array.Empty<PdfLine>();
        }

        var lines = new List<PdfLine>();

        var segments = new List<PdfLineSegment>();

        var conversion_words = new List<PdfWord>();


        for (int word_index = 0;
             word_index < words.Count;
             word_index++)
        {
            var cur_word = words[word_index];

            bool line_end = IsEndOfLine(words,
                                        word_index,
                                        cur_word);

            // A blank word produces no PdfWord but is still checked for a line end, so a blank
            // end-of-paragraph word still closes the line.
            if (!string.IsNullOrWhiteSpace(cur_word.Text))
            {
                var font = new PdfFont
                {
                    Name = cur_word.FontFamily,
                    Size = cur_word.FontSize,
                    Bold = cur_word.FontBold,
                    Italic = cur_word.FontItalic
                };

                var position = _positionTranslator.TranslatePosition(cur_word);
                var width = _positionTranslator.TranslateWidth(cur_word);
                var baseline = _positionTranslator.TranslateBaseline(cur_word);

                var pdf_word = new PdfWord(cur_word.Text, position.X, position.Y, width, font, baseline);

                foreach (var translator in _wordTranslators)
                {
                    pdf_word = translator.Translate(pdf_word);
                }

                // A segment holds a single font; a word whose font differs from the segment's
                // first word closes that segment and starts a new one.
                if (conversion_words.Any() &&
                    !pdf_word.Font.Equals(conversion_words.First().Font))
                {
                    segments.Add(new PdfLineSegment(conversion_words.ToArray()));
                    conversion_words.Clear();
                }

                conversion_words.Add(pdf_word);
            }

            if (line_end)
            {
                if (conversion_words.Any())
                {
                    segments.Add(new PdfLineSegment(conversion_words.ToArray()));
                    conversion_words.Clear();
                }
                // A line made only of blank words has no segments and is dropped rather than added
                // empty.
                if (segments.Any())
                {
                    lines.Add(new PdfLine(segments.ToArray()));
                    segments.Clear();
                }
            }
        }
        return lines;
    }

    private static bool IsEndOfLine(IReadOnlyList<RecognitionWord> words,
                                    int word_index,
                                    RecognitionWord word)
    {
        // The last-index test comes before words[word_index + 1] is read, so the last word never
        // reads past the list.
        if (word.Type == OcrWordTypes.EndOfBlock ||
            word.Type == OcrWordTypes.EndOfParagraph ||
            (word_index + 1) == words.Count)

        {
            return true;
        }

        // A word at Left 100 with Width 50 gives a threshold of 149: a next word at Left 160
        // continues the line, while one at Left 20 ends it.
        var next_word = words[word_index + 1];

        // Next word is at or before the current word ... so the current word is the end of the line
        return next_word.Left < (word.Left + (word.Width - 1));
    }
}
