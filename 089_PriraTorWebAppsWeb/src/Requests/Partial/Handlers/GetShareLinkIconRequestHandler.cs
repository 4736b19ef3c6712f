/*
 * Returns a share link's favicon as a PNG stream. The handler searches the application's DFA pages
 * for one whose links include the requested share link id, then takes that link's favicon string.
 * It decodes the base64 payload into a memory stream. A missing page, link or favicon yields null
 * rather than a response.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using MediatR;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Requests.Partial.Handlers
{
    public class GetShareLinkIconRequestHandler : IRequestHandler<GetShareLinkIconRequest, GetFaviconDataResponse>
    {
        private readonly SettingsModel _settingsModel;

        public GetShareLinkIconRequestHandler(SettingsModel settingsModel)
        {
            _settingsModel = settingsModel;
        }

        public async Task<GetFaviconDataResponse> Handle(GetShareLinkIconRequest request, CancellationToken cancellationToken)
        {

            var allDfaPages = _settingsModel.AppPages.Where(y => y is DFAPage).Cast<DFAPage>();
            // Find the share link and page to find the share link info
            var page = allDfaPages.FirstOrDefault(y => y.Links.Any(x => x.Id == request.ShareLinkId));

            if (page == null)
            {
                return null;
            }

            var sharelink = page.Links.Where(y => y.Id == request.ShareLinkId).FirstOrDefault();

            if (sharelink == null || string.IsNullOrEmpty(sharelink.Favicon))
            {
                return null;
            }

            // convert the string from base64 format to bytes / memorystream 
            var iconData = sharelink.Favicon.Split(',')[1];
            // Only the segment after the first comma is decoded, as in a data URI whose header
            // precedes the payload. The returned content type is fixed at image/png whatever that
            // header says.
            var iconBytes = Convert.FromBase64String(iconData);

            var stream = new MemoryStream();
            stream.Write(iconBytes, 0, iconBytes.Length);
            stream.Position = 0;

            return new GetFaviconDataResponse
            {
                ContentType = "image/png",
                Data = stream
            };
        }
    }
}
