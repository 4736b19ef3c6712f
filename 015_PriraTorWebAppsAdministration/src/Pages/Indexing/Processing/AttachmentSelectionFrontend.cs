/*
 * Front-end settings for attachment selection, adding only SelectAllDefault to FrontEndBase.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class AttachmentSelectionFrontend : FrontEndBase
    {
        public bool SelectAllDefault { get; set; }
    }
}
