using PriraTor.WebApps.App.Forms.API.Models;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    /// <summary>
    /// Page of forms for a list request; Forms holds at most Limit items starting at Offset, while
    /// Total counts every match so callers can page.
    /// </summary>
    public class GetFormsResponse
    {
        /// <summary>
        /// The maximum number of results IN THIS REQUEST
        /// </summary>
        public long Limit { get; set; }
        
        /// <summary>
        /// The offset used in this request
        /// </summary>
        public long Offset { get; set; }

        /// <summary>
        /// The results in this page - limited by Limit/Offset
        /// </summary>
        public Form[] Forms { get; set; }

        /// <summary>
        /// The campaigns available for the current user - disregards any filters specified
        /// </summary>
        public CampaignSummary[] Campaigns { get; set; }

        /// <summary>
        /// The total number of results, if the request wasn't limited
        /// </summary>
        public long Total { get; set; }
    }
}
