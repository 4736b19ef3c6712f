namespace PriraTor.Kfis.Models.Extensions
{
    public static class GroupErrorExtensions
    {
        /// <summary>
        /// Same null handling and value comparison as the field error version: two nulls are equal,
        /// a single null is unequal, otherwise level, code and message must match.
        /// </summary>
        public static bool IsEqualTo(this GroupError error, GroupError compare_to)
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

            return
                error.Level == compare_to.Level &&
                error.Code == compare_to.Code &&
                error.Message == compare_to.Message;
        }
    }
}
