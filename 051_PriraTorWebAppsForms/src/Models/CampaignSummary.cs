/*
 * Holds one campaign's counts, status, name, page and optional expiry, filled by the mapper from
 * CampaignDto.
 */
using PriraTor.WebApps.Forms.Queries;

namespace PriraTor.WebApps.Forms.Models
{
    public class CampaignSummary : ICampaignSummary
    {
        public Guid Id { get; set; }
        public long Total { get; set; }
        public long Active { get; set; }
        public long Approved { get; set; }
        public long Pending { get; set; }
        public CampaignStatus Status { get; set; }
        public string? Name { get; set; }
        public string? PageId { get; set; }
        public DateTimeOffset? Expiry { get; set; }

        /// <summary>
        /// A campaign with no Expiry never counts as expired. Otherwise it is expired once that
        /// instant lies before the current UTC time, whatever offset it carries.
        /// </summary>
        public bool Expired
        {
            get
            {
                if (Expiry.HasValue)
                {
                    return Expiry.Value < DateTimeOffset.UtcNow;
                }

                return false;
            }
        }
    }
}
