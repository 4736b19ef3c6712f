/*
 * MediatR query for one page of processor items, with a page size of 50 unless set and an optional
 * filter.
 */
using PriraTor.WebApps.Administration.API.Models.Indexing.Processor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Indexing
{
    public class GetProcessorListRequest : IRequest<GetProcessorListResponse>
    {
        public int Page { get; set; }
        public int PageSize { get; set; } = 50;

        public GetProcessorListFilter Filter { get; set; }
    }
}
