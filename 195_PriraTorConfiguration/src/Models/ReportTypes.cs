namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Implicit values 0 to 4; append new members to keep them.
    /// </summary>
    public enum ReportTypes
    {
        OutstandingWork,
        InProgress,
        Completed,
        Deleted,
        Routed,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        OustandingWork = OutstandingWork,
        Outstanding = OutstandingWork,
    };
}
