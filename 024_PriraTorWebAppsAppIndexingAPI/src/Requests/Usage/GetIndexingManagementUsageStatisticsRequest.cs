/*
 * Asks for usage statistics of one graph type, scoped by a page id, answered with a statistics
 * result; both values can be changed after construction.
 */
using PriraTor.WebApps.App.Indexing.API.Models.Usage;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Usage
{
    public class GetIndexingManagementUsageStatisticsRequest : IRequest<IndexingManagementUsageStatisticsResult>
    {
        public GetIndexingManagementUsageStatisticsRequest(IndexingManagementUsageStatisticType graphType, string pageId)
        {
            GraphType = graphType;
            PageId = pageId;
        }

        public IndexingManagementUsageStatisticType GraphType { get; set; }
        public string PageId { get; set; }
    }
}
