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
        ValueContains
    }
}
