/*
 * A word verifier that accepts every page. It never changes the word array and always returns
 * ContinueProcessing.
 */
using System.Diagnostics.CodeAnalysis;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Recognition.Text;

[SuppressMessage("Style", "IDE0060:Remove unused parameter")]
public class NullOcrWordVerifier : IOcrWordVerifier
{

    public OcrProcessingActions VerifyOcrWords(string file_path, int page_number, int confidence_threshold, ref RecognitionWord[] word_array)
    {
        return OcrProcessingActions.ContinueProcessing;
    }
}
