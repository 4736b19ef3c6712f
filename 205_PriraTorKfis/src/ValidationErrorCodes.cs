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

        // The codes Core's validators and formatters set (added for the build); Success is the
        // default None.
        Fail,
        FailLength,
        FORMAT,
        ValueInvalid,
        Mandatory,
        MandatoryFieldMissing,
        ListValidationError,
        MatchValidationError,
        SpellingValidationError,
        Success = None,
        // Names Core (110) uses; new members.
        FORMAT_FAILED = FORMAT,
    }
}
