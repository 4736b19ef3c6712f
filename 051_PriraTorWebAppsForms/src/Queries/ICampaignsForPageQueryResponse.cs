/*
 * A query result holding the summaries of a page's campaigns.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Forms.Queries;

public interface ICampaignsForPageQueryResponse
{
    IEnumerable<ICampaignSummary> Campaigns { get; }
}
