namespace PriraTor.Kfis.Models
{
    /// <summary>
    /// A single group warning or error; compared by value through IsEqualTo.
    /// </summary>
    public class GroupError
    {
        // Level: ErrorLevels enum — Warning or Error
        public required ErrorLevels Level { get; init; }

        // Code: GroupErrorCodes enum
        public required GroupErrorCodes Code { get; init; }

        // Message: the displayed error or failure message text
        public required string Message { get; init; }

        // ========================================
        // GROUP ERROR FUNCTIONS
        // ========================================

        public bool IsEqualTo(GroupError compare_to)
        {
            // Reference equality short-circuits before the member checks.
            if (this == compare_to) return true;

            if (compare_to == null) return false;

            if (Level != compare_to.Level) return false;

            if (Code != compare_to.Code) return false;

            // Message comparison is ordinal and case-sensitive.
            if (Message != compare_to.Message) return false;

            return true;
        }
    }
}
