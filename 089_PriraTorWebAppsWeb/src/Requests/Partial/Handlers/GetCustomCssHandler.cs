/*
 * Serves the fixed custom stylesheet by giving the shared local-file handler its path. A missing
 * file yields the factory's not-found response.
 */
using PriraTor.WebApps.Web.Requests.Shared;

namespace PriraTor.WebApps.Web.Requests.Partial.Handlers;

public class GetCustomCssHandler : GetLocalFileHandlerBase<GetCustomCss>
{
    public GetCustomCssHandler(ILocalFileResponseFactory localFileResponseFactory) : base(localFileResponseFactory)
    {
    }

    public override string Path => "~/App_Data/Customisation/custom.css";
}
