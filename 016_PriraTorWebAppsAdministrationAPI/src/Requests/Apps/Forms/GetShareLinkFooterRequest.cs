/*
 * MediatR request for the footer HTML of one share link on a forms page, with both ids given as
 * strings; HasMessage tells whether content came back.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

public class GetShareLinkFooterContentRequest : IRequest<GetShareLinkFooterContentResponse>
{
    public string PageId { get; }
    public string ShareLinkId { get; }

    public GetShareLinkFooterContentRequest(string pageId, string shareLinkId)
    {
        PageId = pageId;
        ShareLinkId = shareLinkId;
    }
}

public class GetShareLinkFooterContentResponse
{
    public string Content { get; set; }
    public bool HasMessage { get; set; }
}
