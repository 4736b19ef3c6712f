namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// AnyDataType is 0; CreditCardNumber is 8 under implicit numbering.
    /// </summary>
    public enum TargetWordDataTypes
    {
        AnyDataType,
        AlphaDataType,
        NumericDataType,
        CurrencyDataType,
        AlphaNumericDataType,
        DateDataType,
        CustomDataType,
        BusinessNumberDataType,
        CreditCardNumber
    }
}
