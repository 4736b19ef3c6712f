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
        // The licence code's names for the same modules, after its routing type flags.
        FolderConversion = Folder,
        RouteUsingBcr = Bcr,
        RouteUsingOcr = Ocr,
        RouteUsingKfi = Kfi,
        RouteToUpload = Upload,
    }
}
