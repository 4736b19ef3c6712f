/*
 * MediatR request naming a page id and a template, answered with the notification template as a
 * string. Both properties can still be set after construction.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request;

public class GetNotificationTemplateRequest:IRequest<string>
{
    public GetNotificationTemplateRequest(string pageId, string template)
    {
        this.PageId = pageId;
        this.Template = template;
    }

    public string PageId { get; set; }

    public string Template { get; set; }
}
