namespace PriraTor.Connectors.Sdk.Core
{
    /// <summary>
    /// The data type names of upload fields, as the connectors pass them to AddField (the MYOB AccountRight
    /// connector, 115).
    /// </summary>
    public static class CommonFieldTypes
    {
        public const string String = "String";
        public const string Date = "Date";
        public const string Decimal = "Decimal";
    }
}
