/*
 * MediatR request naming a share link by Guid, answered with a disposable response holding an icon
 * stream.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Partial;

public class GetShareLinkIconRequest : IRequest<GetFaviconDataResponse>
{
    public Guid ShareLinkId { get; set; }

    public GetShareLinkIconRequest(Guid shareLinkId)
    {
        ShareLinkId = shareLinkId;
    }
}
