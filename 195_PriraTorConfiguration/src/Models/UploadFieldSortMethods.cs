namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Default is 0 and the value an unset field holds.
    /// </summary>
    public enum UploadFieldSortMethods
    {
        Default,
        TargetField,

        // Names used by callers in other files; an alias only where the name says the same member.
        Alphabetically = 2,
    }
}
