/*
 * MediatR query for the form sessions of one page; only the page id is exposed as a property.
 */
using PriraTor.WebApps.Administration.Sessions;
using MediatR;

namespace PriraTor.WebApps.Forms.Sessions.Queries;

public class GetSessionsForPage(string pageId, string userId = null) : IRequest<IEnumerable<IFormSession>>
{
    public string PageId { get; } = pageId;
}
