using System;
using MediatR;
using Model = PriraTor.WebApps.App.Indexing.API.Models.Processing;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    /// <summary>
    /// Pages processing entries for one item, fifty per page by default.
    /// </summary>
    public class ItemProcessingSummaryRequest : IRequest<Model.ProcessingSummaryResponse>
    {
        public int PageSize = 50;

        public ItemProcessingSummaryRequest(Guid itemId)
        {
            ItemId = itemId;
        }

        public int Page { get; set; }
        public Guid ItemId { get; }
    }
}
