/*
 * MediatR request for a page's token error message, naming the page and the save token; the
 * response adds a HasMessage flag and a SaveId.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

public class GetTokenErrorMessageRequest : IRequest<GetTokenErrorMessageResponse>
{
    public string PageId { get; }
    public string SaveToken { get; }
    public GetTokenErrorMessageRequest(string pageId, string token)
    {
        PageId = pageId;
        SaveToken = token;
    }
}

public class GetTokenErrorMessageResponse
{
    public string Content { get; set; }
    public bool HasMessage { get; set; }
    public string SaveId { get; set; }
}
