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

        // Names used by callers in other files (205's evaluator, the desktop's editor): the same states.
        Contains = ValueContains,
        Ends = ValueEndsWith,
        IsBlank = ValueIsBlank,
        IsEqual = ValueEquals,
        IsNotBlank = ValueIsNotBlank,
        IsNotEqual = ValueDoesNotEqual,
        Starts = ValueStartsWith,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        EndsWidth = ValueEndsWith,
        NotEquals = ValueDoesNotEqual,
        StartsWith = ValueStartsWith,
        Equals = ValueEquals,
    }
}
