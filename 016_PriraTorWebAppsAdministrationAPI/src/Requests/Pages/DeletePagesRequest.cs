/*
 * MediatR request carrying the IDs of pages to delete. Its handler answers with a bool.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class DeletePagesRequest : IRequest<bool>
    {
        public DeletePagesRequest(IEnumerable<string> pageIds)
        {
            PageIds = pageIds;
        }

        public IEnumerable<string> PageIds { get; }
    }
}
