/*
 * One page of pre-processors with a total count. Page and Queue start as new instances, so they
 * are non-null unless replaced, and CanManage carries the manage flag.
 */
using System.Collections.Generic;

using PriraTor.WebApps.App.Indexing.API.Models.Processing;
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class PreProcessingSummaryResponse
    {
        public IEnumerable<PreProcessor> Items { get; set; }
        public long Total { get; set; }
        public PageModel Page { get; set; } = new PageModel();
        public QueueModel Queue { get; set; } = new QueueModel();
        public bool CanManage { get; set; }
    }
}
