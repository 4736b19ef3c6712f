namespace PriraTor.Kfis
{
    /// <summary>
    /// Ordered with None first, so the default value means no validation error.
    /// </summary>
    public enum ValidationErrorCodes
    {
        None,
        MissingValue,
        InvalidLength,
        SpellingError,
        Other,
    }
}
