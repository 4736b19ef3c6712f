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
        // The names the desktop client (210) uses: an alias where it is the same rule ...
        None = NoValidation,
        Integer = IntegerValidation,
        PositiveInteger = PositiveIntegerValidation,
        Digits = PositiveIntegerValidation,
        Numeric = DecimalValidation,
        Decimal = DecimalValidation,
        UnsignedNumeric = PositiveDecimalValidation,
        // ... and these, which are rules of their own.
        AlphaNumeric = 5,
        AlphaNumericWithSpace = 6,
        Uppercase = 7,
        Lowercase = 8,
        SignedInteger = 9,
        FloatingPoint = 10,
    }
}
