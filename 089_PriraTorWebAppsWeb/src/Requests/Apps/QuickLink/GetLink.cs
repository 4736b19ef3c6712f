/*
 * A MediatR request that carries a link identifier and expects a string result from its handler.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.QuickLink;

public class GetLink: IRequest<string>
{
    public string Id { get; }

    public GetLink(string id)
    {
        Id = id;
    }
}
