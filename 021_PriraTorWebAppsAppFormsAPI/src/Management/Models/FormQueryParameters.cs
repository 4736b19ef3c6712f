/*
 * Collects the filters, paging and sort values for a list of forms. Offset defaults to 0 and Limit
 * to 20, and every other field defaults to null.
 */
using System;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class FormQueryParameters
    {
        public Guid? CampaignId { get; set; }

        public DateTimeOffset? Before { get; set; }

        public DateTimeOffset? After { get; set; }

        public long Offset { get; set; } = 0;

        public long Limit { get; set; } = 20;

        public FormStatus[] Status { get; set; }

        public string FilterText { get; set; }

        public string Token { get; set; }

        public string Username { get; set; }

        public string Sort { get; set; }
    }
}
