/*
 * Init-only result of a date offset: success flag and new value.
 */
namespace PriraTor.Kfis
{
    public class DateOffsetResult
    {
        public required bool Success { get; init; }

        public required string NewValue { get; init; }
    }
}
