using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    // Inside the namespace, so that it is found before the namespace PriraTor.WebApps.App.Indexing.API.Model.
    using Model = PriraTor.WebApps.App.Indexing.API.Models.Processing;
    /// <summary>
    /// Pages pre-processing entries for one item, fifty per page by default.
    /// </summary>
    public class ItemPreProcessingSummaryRequest : IRequest<Model.PreProcessingSummaryResponse>
    {
        public int PageSize = 50;

        public ItemPreProcessingSummaryRequest(Guid itemId)
        {
            ItemId = itemId;
        }

        public int Page { get; set; }
        public Guid ItemId { get; }
    }
}
