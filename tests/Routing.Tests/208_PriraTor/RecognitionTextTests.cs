/*
 * Tests how recognised words are grouped into lines. Words are built letter by letter at known
 * pixel positions and passed to OcrLineList or OcrWordList. The tests then check line grouping,
 * reading order, the top-left word and the removal of emptied words. Word is internal and static
 * so the discovery tests can reuse it to build pages.
 */
using System.Drawing;
using PriraTor.Recognition.Text;

namespace Routing.Tests.Recognition;

public class OcrLineListTests
{
    private const int LETTER_WIDTH = 10;

    /// <summary>
    /// Each letter is LETTER_WIDTH pixels wide and 20 high, placed side by side from left. So
    /// "Hello" at left 10 covers x 10 to 60, with its baseline at top + 20.
    /// </summary>
    internal static RecognitionWord Word(string text, int left, int top, int confidence = 90)
    {
        var word = new RecognitionWord();
        for (var i = 0; i < text.Length; i++)
        {
            word.Letters.Add(new RecognitionLetter
            {
                Character = text[i],
                Confidence = confidence,
                Area = new Rectangle(left + (i * LETTER_WIDTH), top, LETTER_WIDTH, 20),
                BaseLine = top + 20,
            });
        }
        return word;
    }

    [Fact]
    public void Words_in_any_order_are_grouped_into_lines_in_reading_order()
    {
        // The words are given out of order. Tops 10 and 12 fall on one line and top 100 on
        // another, so grouping must go by position, not by input order.
        var words = new[]
        {
            Word("line", 90, 100), Word("World", 80, 10), Word("Second", 10, 100), Word("Hello", 10, 12),
        };

        var lines = new OcrLineList(words, new Size(200, 200), 1.0);

        Assert.Equal("Hello World\nSecond line", lines.GetText("\n"));
        Assert.Equal(4, lines.WordCount);
    }

    [Fact]
    public void A_wide_gap_starts_a_new_line()
    {
        // "Left" ends at x 50 and "Far" starts at x 5410, far beyond forty letter widths, so the
        // two words cannot share a line.
        var words = new[] { Word("Left", 10, 10), Word("Far", 10 + (40 * LETTER_WIDTH) + 5000, 10) };

        var lines = new OcrLineList(words, new Size(200, 200), 1.0);

        Assert.Equal(2, lines.Count);
    }

    [Fact]
    public void The_top_left_word_is_the_leftmost_word_of_the_top_line()
    {
        var list = new OcrWordList(new[] { Word("b", 60, 10), Word("c", 10, 200), Word("a", 10, 12) });

        Assert.Equal("a", list.GetTopLeftWord().Text);
    }

    [Fact]
    public void Emptied_words_are_removed_and_corrected_text_overrides_the_letters()
    {
        var keep = Word("keep", 10, 10);
        keep.CorrectedText = "kept";
        // The second word has no letters and an empty corrected text, so it is the one
        // RemoveEmptyWords must drop.
        var lines = new OcrLineList(new[] { new OcrWordList(new[] { keep, new RecognitionWord { CorrectedText = string.Empty } }) });

        lines.RemoveEmptyWords();

        Assert.Equal("kept", lines.GetText("\n"));
        Assert.Equal(1, lines.WordCount);
    }
}
