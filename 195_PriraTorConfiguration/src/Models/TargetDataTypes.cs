namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Values are explicit, so member order can change without renumbering.
    /// </summary>
    public enum TargetDataTypes
    {
        Alpha = 0,
        Numeric = 1,
        AlphaNumeric = 2,
        InvoiceNo = 3,
        Currency = 4,
        Date = 5,

        // Names used by callers in other files; an alias only where the name says the same member.
        Alphanumeric = AlphaNumeric,
        InvoiceNumber = InvoiceNo,
    }
}
