/*
 * Carries the recognised words that the command-line OCR writes to its JSON results file.
 */
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Recognition.Text;

public class ExternalOcrResult
{
    public required RecognitionWord[] Words { get; init; }
}
