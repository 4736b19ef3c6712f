namespace PriraTor.Connectors.Sdk.Service
{
    public enum TextBoxValidations
    {
        /// <summary>
        /// Value 0, so a default TextBoxValidations applies no validation.
        /// </summary>
        NoValidation, 
        IntegerValidation,
        PositiveIntegerValidation,
        DecimalValidation,
        PositiveDecimalValidation
    }
}
