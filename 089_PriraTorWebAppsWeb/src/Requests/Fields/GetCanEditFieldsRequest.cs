/*
 * Data-free MediatR request whose handler answers with a single bool.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Fields
{
    public class GetCanEditFieldsRequest : IRequest<bool>
    {
        public GetCanEditFieldsRequest()
        {
        }
    }
}
