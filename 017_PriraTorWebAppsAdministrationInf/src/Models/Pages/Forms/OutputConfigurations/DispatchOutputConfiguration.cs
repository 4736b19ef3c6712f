/*
 * Output settings for dispatch: campaign, recipient address and form and page ids, all kept as
 * plain strings; TypeId returns the Name constant.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{
    public class DispatchOutputConfiguration : OutputConfiguration
    {
        public const string Name = "PriraTor.OutputConfiguration.Dispatch";

        public override string TypeId => Name;

        public string CampaignId { get; set; }
        public string ToAddress { get; set; }
        public string FormId { get; set; }
        public string PageId { get; set; }
    }
}
