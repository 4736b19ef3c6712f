/*
 * Comparison helpers for field errors: one picks out confidence-related warnings, and the other
 * tests two errors for equal level, code and message.
 */
namespace PriraTor.Kfis.Models.Extensions
{
    public static class FieldErrorExtensions
    {
        public static bool IsConfidenceWarning(this FieldError field_error)
        {
            // Both the warning level and one of the two listed codes must match, so a
            // LowConfidence code at error level returns false.
            if (field_error.Level == ErrorLevels.Warning)
            {
                switch (field_error.Code)
                {
                    case FieldErrorCodes.LowConfidence:
                    case FieldErrorCodes.ValueCleared:
                        return true;
                }
            }

            return false;
        }

        public static bool IsEqualTo(this FieldError error, FieldError compare_to)
        {
            // If they're the same reference, or both null

            if (ReferenceEquals(error, compare_to))
            {
                return true;
            }

            // If one or the other is null

            if (error == null ^ compare_to == null)
            {
                return false;
            }

            // Reached only when both errors are non-null; the message comparison is ordinal and
            // case-sensitive.
            return
                error.Level == compare_to.Level &&
                error.Code == compare_to.Code &&
                error.Message == compare_to.Message;
        }
    }
}
