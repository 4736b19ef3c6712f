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
    }
}
