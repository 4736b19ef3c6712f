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
        DocumentStart,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Batch = BatchStart,
        Document = DocumentStart,
        Job = JobStart,
        JobLoad = 4,
        None = Never,
        SwitchToImportFolder = 5,
    }
}
