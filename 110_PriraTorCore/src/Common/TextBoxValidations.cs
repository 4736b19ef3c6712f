namespace PriraTor.Core.Common
{
    /// <summary>
    /// Values are implicit, so NoValidation is zero, the default.
    /// </summary>
    public enum TextBoxValidations
    {
        NoValidation,
        IntegerValidation,
        PositiveIntegerValidation,
        DecimalValidation,
        PositiveDecimalValidation,
        // The desktop client's (210) property grid names "no validation" so.
        None = NoValidation,
    }
}
