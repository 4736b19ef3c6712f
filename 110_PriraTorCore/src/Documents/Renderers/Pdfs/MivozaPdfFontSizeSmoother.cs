/*
 * Evens out small font size differences between neighbouring words in a PDF text segment, and
 * splits a segment where the sizes differ widely. Each line is rebuilt from its segments. A
 * segment with one word, or whose words all have the same size, is kept as the same object.
 */
using PriraTor.Pdf.Toolkits.Mivoza.Text;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

internal class MivozaPdfFontSizeSmoother {
    public IReadOnlyList<PdfLine> Smooth(IReadOnlyList<PdfLine> lines) {
        return lines.Select(l => new PdfLine(SmoothSegments(l.Segments)))
                    .ToArray();
    }

    private IReadOnlyList<PdfLineSegment> SmoothSegments(IReadOnlyList<PdfLineSegment> segments) {
        return segments.SelectMany(s => SmoothFontSizeForSegment(s).ToArray())
                       .ToArray();
    }

    private IEnumerable<PdfLineSegment> SmoothFontSizeForSegment(PdfLineSegment segment) {
        if (segment.Words.Count > 1) {
            double font_size = segment.Words.First()
                                      .Font.Size;

            if (segment.Words.Skip(1)
                       .All(w => w.Font.Size == font_size)) {
                yield return segment;
            }
            else {
                // Words are compared with the size of the current run's first word. An equal size
                // is kept, a size within 10% is rewritten to the run's size, and anything else
                // closes the segment and starts a new run. For example, sizes 10, 10.5, 12 give
                // [10, 10] and [12], because 12 is 2 away and the limit is 1. Every run starts
                // with a word, so no empty segment is yielded.
                List<PdfWord> segment_words = new List<PdfWord>();

                foreach (PdfWord word in segment.Words) {
                    if (word.Font.Size == font_size) {
                        segment_words.Add(word);
                    }
                    else if (FontSizeIsSimilar(font_size, word.Font.Size)) {
                        segment_words.Add(word.CloneWithUpdatedFont(word.Font, font_size));
                    }
                    else {
                        yield return new PdfLineSegment(segment_words.ToArray());
                        segment_words.Clear();

                        segment_words.Add(word);
                        font_size = word.Font.Size;
                    }
                }

                if (segment_words.Any()) {
                    yield return new PdfLineSegment(segment_words.ToArray());
                }
            }
        }
        else {
            yield return segment;
        }
    }

    private static bool FontSizeIsSimilar(double font_size, double compare_to) {
        const double allow_amount = 0.1;

        double variance = font_size * allow_amount;
        return Math.Abs(font_size - compare_to) <= variance;
    }
}
