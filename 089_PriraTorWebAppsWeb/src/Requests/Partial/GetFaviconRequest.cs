/*
 * MediatR request carrying an icon file name, which the handler formats into a customisation path.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Partial;

public class GetFaviconRequest : IRequest<LocalFileResponse>
{
    public string Favicon { get; set; }

    public GetFaviconRequest(string favicon)
    {
        Favicon = favicon;
    }
}
