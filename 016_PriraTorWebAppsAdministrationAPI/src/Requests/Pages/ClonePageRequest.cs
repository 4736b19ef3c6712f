/*
 * MediatR request to clone one page, given its ID. The handler returns the resulting page model.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class ClonePageRequest : IRequest<AppPageModel>
    {
        public ClonePageRequest(string pageId)
        {
            PageId = pageId;
        }

        public string PageId { get; }
    }
}
