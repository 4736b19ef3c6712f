namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Display is 0 and the default for an unset target.
    /// </summary>
    public enum ReportOutputTargets
    {
        Display,
        File,
        Email
    };
}
