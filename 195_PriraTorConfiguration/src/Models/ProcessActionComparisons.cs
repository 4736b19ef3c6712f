namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Implicit values from zero; reordering changes any stored numeric value.
    /// </summary>
    public enum ProcessActionComparisons
    {
        ValueIsBlank,
        ValueIsNotBlank,
        ValueEquals,
        ValueDoesNotEqual,
        ValueStartsWith,
        ValueEndsWith,
        ValueContains,

        // Names used by callers in other files; an alias only where the name says the same member.
        Contains = 7,
        Ends = 8,
        IsBlank = 9,
        IsEqual = 10,
        IsNotBlank = 11,
        IsNotEqual = 12,
        Starts = 13,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        EndsWidth = ValueEndsWith,
        NotEquals = ValueDoesNotEqual,
        StartsWith = ValueStartsWith,
    }
}
