/*
 * Carries the IDs of pages to export, and the handler replies with an export response. PageIds
 * remains settable after construction.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class ExportPagesRequest : IRequest<ExportPagesResponse>
    {
        public IList<string> PageIds { get; set; }

        public ExportPagesRequest(IList<string> pageIds)
        {
            PageIds = pageIds;
        }
    }
}
