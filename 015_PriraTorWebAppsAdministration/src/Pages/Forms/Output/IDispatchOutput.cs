/*
 * Describes a form output dispatched through a campaign to an address, naming the form and page.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms.Output
{
    public interface IDispatchOutput : IOutput
    {
        string CampaignId { get; }
        string ToAddress { get; }
        string FormId { get; }
        string PageId { get; }
    }
}
