/*
 * A MediatR message that hands one named stream to a page's upload session. Unlike the other
 * members, Data has a setter and can be replaced after construction.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class UploadFilesRequest: IRequest<UploadFilesResponse>
{
    public UploadFilesRequest(string pageId, string sessionId, string name, Stream data)
    {
        PageId = pageId;
        SessionId = sessionId;
        Name = name;
        Data = data;
    }

    public string PageId { get; }

    public string SessionId { get; }

    public string Name { get; }

    public Stream Data { get; set; }
}
