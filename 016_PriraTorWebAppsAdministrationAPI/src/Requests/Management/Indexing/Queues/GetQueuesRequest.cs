/*
 * Carries a queue filter, a page size and a page number as a MediatR request answered with a
 * GetQueuesResponse; the constructor only copies the three values into settable properties.
 */
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Queues;

public class GetQueuesRequest : IRequest<GetQueuesResponse>
{
    public GetQueuesFilter Filter { get; set; }
    public int PageSize { get; set; }
    public int PageNumber { get; set; }

    public GetQueuesRequest(GetQueuesFilter filter, int pageSize, int pageNumber)
    {
        Filter = filter;
        PageSize = pageSize;
        PageNumber = pageNumber;
    }
}
