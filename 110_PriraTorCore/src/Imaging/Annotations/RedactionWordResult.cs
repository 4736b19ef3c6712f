/*
 * Records one matched OCR word with the search profile and page that found it; its text and area
 * are read from the RecognitionWord.
 */
using System.Drawing;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Imaging.Annotations;

public class RedactionWordResult
{
    public RedactionWordResult(SearchProfile profile, RecognitionWord recognition_word, int page_number)
    {
        SearchProfile = profile;
        RecognitionWord = recognition_word;
        PageNumber = page_number;
    }

    public RecognitionWord RecognitionWord { get; }
    public SearchProfile SearchProfile { get; }
    public string FoundText => RecognitionWord.Text;
    public Rectangle TextArea => RecognitionWord.Area;
    public int PageNumber { get; }
    public string ErrorMessage { get; set; } = string.Empty;

    /// <summary>
    /// Words on different pages are never on the same line, even when the RecognitionWord line test
    /// alone would match.
    /// </summary>
    public bool IsOnSameLineAs(RedactionWordResult redaction_word) => redaction_word.PageNumber == PageNumber &&
                                                                      RecognitionWord.IsOnSameLineAs(redaction_word.RecognitionWord);

    /// <summary>
    /// True while the settable ErrorMessage stays empty.
    /// </summary>
    public bool Succeeded => string.IsNullOrEmpty(ErrorMessage);
}
