using System.Linq;

namespace PriraTor.Kfis.Models.Extensions
{
    public static class FieldValidationResultExtensions
    {
        /// <summary>
        /// Determines whether a field has no validation errors (either warnings or critical errors).
        /// </summary>
        public static bool IsValid(this FieldValidationResult result)
        {
            return result.Errors?.Any() != true;
        }

        /// <summary>
        /// Determines whether a field has any critical validation errors.
        /// </summary>
        public static bool HasErrors(this FieldValidationResult result)
        {
            // Null Errors yields false rather than throwing.
            return result.Errors?.Any(error => error.Level == ErrorLevels.Error) == true;
        }

        /// <summary>
        /// Determines whether a field has any validation warnings (no critical errors).
        /// </summary>
        public static bool HasWarnings(this FieldValidationResult result)
        {
            // True whenever any warning exists, even alongside critical errors.
            return result.Errors?.Any(error => error.Level == ErrorLevels.Warning) == true;
        }
    }
}
