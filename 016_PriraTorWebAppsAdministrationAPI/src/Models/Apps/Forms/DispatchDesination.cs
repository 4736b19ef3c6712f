/*
 * Destination settings naming a campaign, form and page by string id, tagged with the dispatch
 * type id.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms;

public sealed class DispatchDesination : Destination
{
    public override string TypeId => "PriraTor.OutputConfiguration.Dispatch";
    
    public string CampaignId { get; set; }


    public string FormId { get; set; }

    /// <summary>
    /// Guid for dynamic values.
    /// </summary>
    public string PageId { get; set; }
}
