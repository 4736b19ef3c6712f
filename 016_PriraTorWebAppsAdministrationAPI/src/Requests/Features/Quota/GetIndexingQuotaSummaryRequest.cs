/*
 * Carries the query for indexing pool summaries: whether to read expired or active pools, an
 * optional expiry cut-off, and paging.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Features.Quota;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Quota
{
    public class GetIndexingQuotaSummaryRequest : IRequest<IndexingPoolSummary[]>
    {
        public bool Expired { get; set; }
        public DateTimeOffset? Since { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
