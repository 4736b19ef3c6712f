/*
 * Holds text after cleaning and formatting, with substitution and formatting field errors kept in
 * separate lists.
 */
using System.Collections.Generic;

namespace PriraTor.Kfis.Models
{
    public class CleanAndFormatInputTextResult
    {
        public required string FormattedText { get; set; }

        public List<FieldError> SubstitutionErrors { get; init; } = [];

        public List<FieldError> FormattingErrors { get; init; } = [];
    }
}
