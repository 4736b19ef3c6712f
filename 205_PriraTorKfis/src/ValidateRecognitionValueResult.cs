/*
 * Result of validating a recognised value: the cleansed text, optional errors, and flags for being
 * ignored and for processing filters having been applied.
 */
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis
{
    public class ValidateRecognitionValueResult
    {
        public required string CleansedText { get; init; }

        public List<FieldError> Errors { get; set; }

        public bool Ignored { get; set; }

        public bool ProcessingFiltersApplied { get; set; }
    }
}
