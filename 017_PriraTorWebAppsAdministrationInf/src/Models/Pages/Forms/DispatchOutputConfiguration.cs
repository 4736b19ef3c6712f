/*
 * Output configuration holding a campaign, target address, form and page as plain strings; TypeId
 * always returns the Name constant.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

public class DispatchOutputConfiguration : OutputConfiguration
{
    public override string TypeId => Name;

    public const string Name = "PriraTor.OutputConfiguration.Dispatch";

    public string CampaignId { get; set; }

    public string ToAddress { get; set; }

    public string FormId { get; set; }

    public string PageId { get; set; }
}
