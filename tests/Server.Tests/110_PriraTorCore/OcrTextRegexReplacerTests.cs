using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Recognition.Text;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// Discovery's OCR text replace edits the page's words in place, so the page reads as a plain regex
/// replace of its text would.
/// </summary>
public class OcrTextRegexReplacerTests
{
    [Fact]
    public void A_replacement_that_starts_with_a_new_line_breaks_the_line_before_the_matched_word()
    {
        var page = new OcrLineList([new OcrWordList { Word("Invoice"), Word("Total"), Word("100") }]);

        new OcrTextRegexReplacer(NullLogger.Instance).ReplaceText(page, "Total", "\nTotal");

        Assert.Equal("Invoice\nTotal 100", page.GetText());
    }

    private static RecognitionWord Word(string text) => new() { CorrectedText = text };
}
