/*
 * Immutable MediatR request carrying only a page id; its handler answers with a TemplateSummary
 * array for that page.
 */
using MediatR;
using PriraTor.WebApps.App.Forms.API.Models;

namespace PriraTor.WebApps.App.Forms.API.Requests;

/// <summary>
///     Represents a request to get templates belonging to a page
/// </summary>
public class GetTemplatesRequest : IRequest<TemplateSummary[]>
{
    /// <summary>
    ///     Create a new instance
    /// </summary>
    /// <param name="pageId">id of the page to retrieve the associated forms</param>
    public GetTemplatesRequest(string pageId)
    {
        // Stored unchecked; the handler's permission check and template lookup both key on this
        // value.
        PageId = pageId;
    }

    /// <summary>
    ///     The id of the associated page
    /// </summary>
    public string PageId { get; }
}
