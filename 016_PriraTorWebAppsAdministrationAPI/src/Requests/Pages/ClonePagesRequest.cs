/*
 * Batch form of the single-page clone request: it carries an array of page IDs and expects a list
 * of page models back.
 */
using PriraTor.WebApps.Administration.API.Models.Pages;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Pages
{
    public class ClonePagesRequest : IRequest<List<AppPageModel>>
    {
        public string[] PageIds { get; }

        public ClonePagesRequest(string[] pageIds)
        {
            PageIds = pageIds;
        }
    }
}
