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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Alphabetical = 3,
    }
}
