using PriraTor.Documents;

namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// A single field warning or error; compared by value through IsEqualTo, not by reference.
    /// </summary>
    public class FieldError
    {
        // Level: ErrorLevels enum — Warning or Error
        public required ErrorLevels Level { get; init; }

        // Code: FieldErrorCodes enum
        public required FieldErrorCodes Code { get; init; }

        // Message: the displayed error or failure message text
        public required string Message { get; init; }

        // ========================================
        // FIELD ERROR FUNCTIONS
        // ========================================

        /// <summary>
        /// Returns true if this is a confidence-type warning.
        /// </summary>
        public bool IsConfidenceWarning
        {
            get
            {
                // Only warnings count; an Error with the same code returns false.
                if (Level == ErrorLevels.Warning)
                {
                    switch (Code)
                    {
                        // A cleared value is treated as a confidence warning as well as a
                        // low-confidence result.
                        case FieldErrorCodes.LowConfidence:
                        case FieldErrorCodes.ValueCleared:
                            return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns true if the given error matches this error on level, code, and message.
        /// </summary>
        public bool IsEqualTo(FieldError compare_to)
        {
            // Reference equality short-circuits, including both being the same instance.
            if (this == compare_to)
                return true;

            // The receiver is never null here, so a null argument cannot match.
            if (compare_to == null)
                return false;

            if (Level != compare_to.Level) return false;

            if (Code != compare_to.Code) return false;

            // Message comparison is ordinal and case-sensitive, so wording differences make errors
            // unequal.
            if (Message != compare_to.Message) return false;

            return true;
        }

    }
}
