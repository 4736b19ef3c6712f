// Written for the build: PartialController sends it with the image field's id; GetImageFieldDataRequestHandler answers it.
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Partial;

public class GetImageFieldDataRequest : IRequest<GetImageFieldDataResponse>
{
    public Guid Id { get; }

    public GetImageFieldDataRequest(Guid id)
    {
        Id = id;
    }
}
