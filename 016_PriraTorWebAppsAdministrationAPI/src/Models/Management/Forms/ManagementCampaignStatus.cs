/*
 * Whether a forms management campaign is open or closed.
 */
namespace PriraTor.WebApps.Administration.API.Models.Management.Forms;


public enum ManagementCampaignStatus
{
    Open,
    Closed,
}
