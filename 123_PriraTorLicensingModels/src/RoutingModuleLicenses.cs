namespace PriraTor.Licensing.Models
{
    /// <summary>
    /// Values are implicit. Reordering members changes their numbers.
    /// </summary>
    public enum RoutingModuleLicenses
    {
        Bcr,
        Folder,
        Kfi,
        Ocr,
        Outbound,
        Upload,
    }
}
