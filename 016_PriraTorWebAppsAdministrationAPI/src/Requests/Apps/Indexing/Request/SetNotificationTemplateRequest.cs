/*
 * MediatR request with no response value that stores content for a named notification template of
 * a page.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request;

public class SetNotificationTemplateRequest:IRequest
{
    /// <summary>
    /// Template and content are both strings and come in that order, so swapped arguments still
    /// compile.
    /// </summary>
    public SetNotificationTemplateRequest(string pageId, string template, string content)
    {
        this.PageId = pageId;
        this.Content = content;
        this.Template = template;
    }

    public string PageId { get; set; }

    public string Template { get; set; }

    public string Content { get; set; }
}
