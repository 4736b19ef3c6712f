/*
 * A MediatR message keyed only by page id and answered with that page's MainUploadModel.
 */
using MediatR;
using PriraTor.WebApps.Web.Models.Apps.Uploads;

namespace PriraTor.WebApps.Web.Requests.Apps.Uploads;

public class GetUploadFilesRequest: IRequest<MainUploadModel>
{
    public GetUploadFilesRequest(string pageId)
    {
        PageId = pageId;
    }

    public string PageId { get; }
}
