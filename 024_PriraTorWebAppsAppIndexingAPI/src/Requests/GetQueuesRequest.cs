/*
 * Wraps the list parameters for the handler that returns queues.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetQueuesRequest: IRequest<GetQueuesResponse>
    {
        public GetQueuesRequest(GetQueuesRequestParameters parameters)
        {
            // A null argument is replaced by a fresh default parameters object, so Parameters is
            // never null.
            Parameters = parameters ?? new GetQueuesRequestParameters();
        }
        
        public GetQueuesRequestParameters Parameters { get; }
    }
}
