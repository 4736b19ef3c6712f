/*
 * Confirmation frontend step, tagged "confirmation" in JSON, carrying the title, icon, variant and
 * message to show, plus acceptance and match settings.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Models.Frontends
{
    public class ConfirmationFrontendModel : ItemActionFrontendModel
    {
        public string Title { get; set; }
        public string Icon { get; set; }
        public string Variant { get; set; }
        public string Message { get; set; }
        public bool RequireAcceptance { get; set; }
        public string AcceptanceMessage { get; set; }
        /// <summary>
        /// Held as a string, not a flag like RequireAcceptance.
        /// </summary>
        public string RequireMatch { get; set; }
    }
}
