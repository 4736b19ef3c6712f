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
        CreditCardNumber,

        // Names used by callers in other files; an alias only where the name says the same member.
        Alpha = AlphaDataType,
        AlphaNumeric = AlphaNumericDataType,
        BusinessNumber = BusinessNumberDataType,
        CreditCard = CreditCardNumber,
        Currency = CurrencyDataType,
        Custom = CustomDataType,
        Date = DateDataType,
        None = 9,
        Numeric = NumericDataType,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        NotSet = 10,
    }
}
