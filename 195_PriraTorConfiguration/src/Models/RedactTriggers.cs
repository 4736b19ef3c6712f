namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Explicit values; OnUser is 0 and the default when unset.
    /// </summary>
    public enum RedactTriggers
    {
        OnUser = 0,
        OnImport = 1,
        OnOutput = 2,
        // Names Core (110) uses; new members.
        OnBatchCreated = 3,
    }
}
