namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Display is 0 and the default for an unset target.
    /// </summary>
    public enum ReportOutputTargets
    {
        Display,
        File,
        Email,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        DisplayOnly = Display,
        SaveToFolder = File,
    };
}
