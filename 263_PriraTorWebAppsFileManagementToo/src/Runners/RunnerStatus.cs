namespace PriraTor.WebApps.FileManagement.Tool.Runners
{
    /// <summary>
    /// Where a clean run stands, as its progress reports tell it.
    /// </summary>
    public enum RunnerStatus
    {
        NotStarted,
        Running,
        Completed
    }

    /// <summary>
    /// Where the purge step of a clean stands.
    /// </summary>
    public enum PurgeStatus
    {
        NotStarted,
        Running,
        Completed
    }
}
