namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// File is 0 and the default when unset.
    /// </summary>
    public enum UploadSources
    {
        File,
        Folder,
    }

}
