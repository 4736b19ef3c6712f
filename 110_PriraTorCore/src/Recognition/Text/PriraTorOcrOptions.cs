/*
 * Holds mutable OCR settings as a struct, with a Default factory and a MakeValid step that
 * enforces the rules for unattended runs.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Recognition.Text;

public struct PriraTorOcrOptions
{
    public string CreatedFrom;
    public bool DiscardQuestionableWords;
    public bool DiscardQuestionablePages;
    public int QuestionablePagePercentage;
    public int StartPage;
    public int EndPage;
    public string OcrPageSizeLessThan;
    public int ConfidenceThreshold;
    public RecognitionPerformanceModes Performance;
    public string Language;
    public bool AutoZone;
    public bool CorrectText;
    public bool SupressDialogs;

    /// <summary>
    /// The defaults are accurate English recognition, a confidence threshold of 90, a
    /// questionable-page percentage of 20, auto zoning on, text correction off and a page range of
    /// 0 to 0.
    /// </summary>
    public static PriraTorOcrOptions Default()
    {
        return new PriraTorOcrOptions
               {
                   CreatedFrom = "Default",
                   DiscardQuestionableWords = false,
                   DiscardQuestionablePages = false,
                   QuestionablePagePercentage = 20,
                   StartPage = 0,
                   EndPage = 0,
                   OcrPageSizeLessThan = "(None)",
                   ConfidenceThreshold = 90,
                   Performance = RecognitionPerformanceModes.Accurate,
                   Language = "English",
                   AutoZone = true,
                   CorrectText = false,
                   SupressDialogs = false
               };
    }

    /// <summary>
    /// When dialogs are suppressed, this forces AutoZone on and CorrectText off, and it always
    /// returns true. Because this is a struct, the call must be made on the stored variable and not
    /// on a copy, or the changes are lost.
    /// </summary>
    public bool MakeValid()
    {
        if (SupressDialogs)
        {
            if (!AutoZone)
                AutoZone = true;    // if unattended (supress dialogs), AutoZone must be true
            if (CorrectText)
                CorrectText = false; // if unattended (supress dialogs), CorrectText must be false
        }
        return true;
    }
}
