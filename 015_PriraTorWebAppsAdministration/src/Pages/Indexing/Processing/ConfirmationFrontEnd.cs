/*
 * Front-end settings for a confirmation step, with title, icon, variant and message texts, a
 * RequireAcceptance flag and its AcceptanceMessage.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class ConfirmationFrontEnd: FrontEndBase
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public string Variant { get; set; }
        public string Message { get; set; }
        public bool RequireAcceptance { get; set; }
        public string AcceptanceMessage { get; set; }
    }
}
