// Written for the build (not shipped): the formatter contract (cleansing captured text, display format)
// and the alpha formats AlphaTextFormatter maps its format names to.
using PriraTor.Core.Kfis.InputTextValidation;
using PriraTor.Kfis;

namespace PriraTor.Core.Kfis.InputTextFormatting;

/// <summary>
/// Every formatter validates the text it formats too, so the validator factory runs it as one.
/// </summary>
public interface IInputTextFormatter : IInputTextValidator
{
    CleanseCaptureTextResult CleanseCapturedTextBeforeFormat(string input_text);

    InputTextFormatResult ApplyDisplayFormat(string input_text, int max_length);
}

public enum AlphaTextFormats
{
    All,
    Alpha,
    AlphaNumeric,
    AlphaNumericPunctuation,
    AlphaPunctuation
}
