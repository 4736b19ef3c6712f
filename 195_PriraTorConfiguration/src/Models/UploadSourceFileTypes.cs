namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Csv is 0 and the default when unset.
    /// </summary>
    public enum UploadSourceFileTypes
    {
        Csv,
        Xml,
    }
}
