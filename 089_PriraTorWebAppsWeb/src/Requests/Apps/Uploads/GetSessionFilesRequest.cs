/*
 * An immutable MediatR message asking for every file in one upload session of a page. It is
 * answered with a GetSessionFilesResponse.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class GetSessionFilesRequest: IRequest<GetSessionFilesResponse>
{
    public GetSessionFilesRequest(string pageId, string sessionId)
    {
        PageId = pageId;
        SessionId = sessionId;
    }

    public string PageId { get; }

    public string SessionId { get; }
}
