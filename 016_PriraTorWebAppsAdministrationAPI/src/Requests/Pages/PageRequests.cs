// Written for the build: the single-page requests that DeletePageHandler, EnablePageHandler and
// DisablePageHandler take (the controller sends the many-page forms beside them); not shipped.
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Pages;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class DeletePageRequest : IRequest<bool>
    {
        public DeletePageRequest(string pageId)
        {
            PageId = pageId;
        }

        public string PageId { get; }
    }

    public class EnablePageRequest : IRequest<AppPageModel>
    {
        public EnablePageRequest(string pageId)
        {
            PageId = pageId;
        }

        public string PageId { get; }
    }

    public class DisablePageRequest : IRequest<AppPageModel>
    {
        public DisablePageRequest(string pageId)
        {
            PageId = pageId;
        }

        public string PageId { get; }
    }
}
