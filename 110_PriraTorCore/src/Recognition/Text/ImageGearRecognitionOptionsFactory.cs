/*
 * Builds OCR recognition options from the program's OCR settings. The language is passed through,
 * and recognition is limited to alphanumerics with no filling. Accurate mode picks quality and any
 * other mode picks speed. Rejected characters appear as "~", and timeout errors are suppressed
 * when questionable pages or words are discarded.
 */
using PriraTor.Configuration.Models;
using PriraTor.Ocr;

namespace PriraTor.Core.Recognition.Text;

public class ImageGearRecognitionOptionsFactory(PriraTorOcrOptions ocrOptions)
{
    private readonly PriraTorOcrOptions _ocrOptions = ocrOptions;

    public OcrRecognitionOptions Create()
    {
        return new OcrRecognitionOptions
               {
                   CharacterSetLanguage = _ocrOptions.Language,
                   CharacterSets = OcrCharacterSets.Alphanumerics,
                   FillingMethod = OcrFillingMethods.None,
                   PerformanceTradeoff = _ocrOptions.Performance == RecognitionPerformanceModes.Accurate
                       ? PriraTor.Recognition.Text.OcrPerformanceTradeoffs.Quality
                       : PriraTor.Recognition.Text.OcrPerformanceTradeoffs.Speed,
                   RejectionCharacter = "~",
                   SuppressTimeoutError = _ocrOptions.DiscardQuestionablePages || _ocrOptions.DiscardQuestionableWords
               };
    }
}
