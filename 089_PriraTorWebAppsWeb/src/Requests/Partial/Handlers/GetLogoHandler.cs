/*
 * Serves the customisation logo by pointing the shared local-file handler base at a fixed PNG path
 * under App_Data.
 */
using PriraTor.WebApps.Web.Requests.Shared;

namespace PriraTor.WebApps.Web.Requests.Partial.Handlers
{
    public class GetLogoHandler : GetLocalFileHandlerBase<GetLogo>
    {
        public override string Path => "~/App_Data/Customisation/logo.png";
        public GetLogoHandler(ILocalFileResponseFactory localFileResponseFactory) : base(localFileResponseFactory)
        {
        }
    }
}
