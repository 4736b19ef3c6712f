/*
 * An immutable MediatR message that picks one file of a page's upload session by name. It is
 * answered with a GetSessionFileThumbnailResponse carrying the thumbnail data.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class GetSessionFileThumbnailRequest: IRequest<GetSessionFileThumbnailResponse>
{
    public GetSessionFileThumbnailRequest(string pageId, string sessionId, string name)
    {
        PageId = pageId;
        SessionId = sessionId;
        Name = name;
    }

    public string PageId { get; }

    public string SessionId { get; }

    public string Name { get; }
}
