namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Never is 0, so an unset field holds Never.
    /// </summary>
    public enum ResetDefaultKfiEvents
    {
        Never,
        JobStart,
        BatchStart,
        DocumentStart
    }
}
