namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// ForceToAlternativeFileType is 0 and the default when unset.
    /// </summary>
    public enum UnsupportedFileActions
    {
        ForceToAlternativeFileType,
        PassThroughUnsupportedFiles,
        PassThroughAllFiles,
        // Names Core (110) uses; new members.
        Copy = 3,
        CopyToRejects = 4,
        DoNothing = 5,
        SkipFile = 6,
        TreatAs = 7,
        Warning = 8,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        IgnoreUnsupportedFiles = 9,
        None = 10,
    }
}
