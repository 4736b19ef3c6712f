using System.Linq;

namespace PriraTor.Kfis.Models.Extensions
{
    public static class GroupValidationResultExtensions
    {
        /// <summary>
        /// Determines whether a group has no validation errors (either warnings or critical errors).
        /// </summary>
        public static bool IsValid(this GroupValidationResult result)
        {
            // A null or empty error list counts as valid, and warnings make the group not valid.
            return result.Errors?.Any() != true;
        }

        /// <summary>
        /// Determines whether a group has any critical validation errors.
        /// </summary>
        public static bool HasErrors(this GroupValidationResult result)
        {
            // Null Errors yields false.
            return result.Errors?.Any(error => error.Level == ErrorLevels.Error) == true;
        }

        /// <summary>
        /// Determines whether a group has any validation warnings (no critical errors).
        /// </summary>
        public static bool HasWarnings(this GroupValidationResult result)
        {
            // True whenever any warning exists, even alongside critical errors.
            return result.Errors?.Any(error => error.Level == ErrorLevels.Warning) == true;
        }
    }
}
