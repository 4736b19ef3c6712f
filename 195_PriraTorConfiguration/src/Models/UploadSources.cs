namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// File is 0 and the default when unset.
    /// </summary>
    public enum UploadSources
    {
        File,
        Folder,
        // Names Core (110) uses; new members.
        ExpectedFile = 2,
    }

}
