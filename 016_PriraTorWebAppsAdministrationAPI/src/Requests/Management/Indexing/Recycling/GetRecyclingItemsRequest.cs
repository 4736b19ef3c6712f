/*
 * MediatR request for one page of recycled items, holding a filter, a page size and a page number,
 * answered with a GetRecyclingItemsResponse; the constructor stores the values as given, without
 * range checks.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;

public class GetRecyclingItemsRequest : IRequest<GetRecyclingItemsResponse>
{
    public GetRecyclingItemsFilter Filter { get; set; }
    public int PageSize { get; set; }
    public int PageNumber { get; set; }

    public GetRecyclingItemsRequest(GetRecyclingItemsFilter filter, int pageSize, int pageNumber)
    {
        Filter = filter;
        PageSize = pageSize;
        PageNumber = pageNumber;
    }
}
