/*
 * Resolves a favicon by formatting its name into the customisation icons folder and asking the
 * file response factory for it.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Partial.Handlers;

public class GetFaviconRequestHandler : IRequestHandler<GetFaviconRequest, LocalFileResponse>
{
    private static string Path = "~/App_Data/Customisation/Icons/{0}";

    private readonly ILocalFileResponseFactory _localFileResponseFactory;

    public GetFaviconRequestHandler(ILocalFileResponseFactory localFileResponseFactory)
    {
        _localFileResponseFactory = localFileResponseFactory;
    }

    public async Task<LocalFileResponse?> Handle(GetFaviconRequest request, CancellationToken cancellationToken)
    {
        // For example, a Favicon of "site.ico" gives "~/App_Data/Customisation/Icons/site.ico".
        var imagePath = string.Format(Path, request.Favicon);

        var image = _localFileResponseFactory.For(imagePath);

        // A missing file yields null rather than the factory's not-found response, so callers must
        // check for null.
        if (image == null || image.Exists == false)
        {
            return null;
        }

        return image;
    }
}
