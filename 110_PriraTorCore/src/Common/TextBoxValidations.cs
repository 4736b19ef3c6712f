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
        PositiveDecimalValidation
    }
}
