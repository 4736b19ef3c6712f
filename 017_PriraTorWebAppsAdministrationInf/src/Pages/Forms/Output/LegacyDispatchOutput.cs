/*
 * Dispatch output record whose Id and Enabled are publicly settable, while the campaign id,
 * address, form id and page id can be set only from within this assembly.
 */
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.Output;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.Output
{
    public class LegacyDispatchOutput : IDispatchOutput
    {
        public Guid Id { get; set; }
        
        public bool Enabled { get; set; }
        
        public string CampaignId { get; internal set; }
        
        public string ToAddress { get; internal set; }
        
        public string FormId { get; internal set; }
        
        public string PageId { get; internal set; }
    }
}
