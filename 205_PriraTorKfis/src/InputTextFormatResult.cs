/*
 * Formatted input text plus field errors; Errors may be left null.
 */
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis
{
    public class InputTextFormatResult
    {
        public required string FormattedText { get; init; }

        public List<FieldError> Errors { get; init; }
    }
}
