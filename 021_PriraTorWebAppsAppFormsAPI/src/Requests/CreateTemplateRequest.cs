/*
 * Carries a page id and the template payload as an immutable MediatR request answered with a
 * TemplateSummary; both values are set once in the constructor and exposed read-only.
 */
using MediatR;
using System.Security.Principal;
using PriraTor.WebApps.App.Forms.API.Models;

namespace PriraTor.WebApps.App.Forms.API.Requests;

/// <summary>
///     Create a form using supplied metadata
/// </summary>
public class CreateTemplateRequest : IRequest<TemplateSummary>
{
    /// <summary>
    ///     Create a new instance
    /// </summary>
    /// <param name="pageId">ID of the page the desired form belongs to</param>
    /// <param name="payload">form metadata</param>
    public CreateTemplateRequest(string pageId, CreateTemplatePayload payload)
    {
        PageId = pageId;
        Payload = payload;
    }

    /// <summary>
    ///     The page that the form will belong to
    /// </summary>
    public string PageId { get; }

    /// <summary>
    /// The create handler passes only this payload's Name on as the new template's name.
    /// </summary>
    public CreateTemplatePayload Payload { get; }
}
