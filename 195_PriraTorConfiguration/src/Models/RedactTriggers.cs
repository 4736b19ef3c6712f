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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AtOutput = OnOutput,
        Import = OnImport,
        Imported = OnImport,
        Manual = OnUser,
        None = 4,
        OnArrival = OnImport,
        OnDemand = OnUser,
        OnExport = OnOutput,
        OnImportComplete = OnImport,
    }
}
