/*
 * MediatR query asking whether the current user may manage a page.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing;

public class CanManagePageRequest(string pageId) : IRequest<bool>
{
    public string PageId { get; set; } = pageId;
}
