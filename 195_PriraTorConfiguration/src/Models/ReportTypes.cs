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
        Routed
    };
}
