namespace PriraTor.WebApps.Administration.API.Models.Management.Forms;

using PriraTor.WebApps.Seedwork.API.Models.DataAnnotations;

/// <summary>
/// Whether a campaign accepts submissions.
/// </summary>
public enum ManagementCampaignStatus
{
    Open,
    Closed,
}
