/*
 * MediatR request carrying file identifiers, page and observee identifiers and a download flag;
 * its handler yields a GetFileListDataResponse.
 */
using MediatR;

namespace PriraTor.WebApps.App.Monitoring.API.Requests;

public class GetFileListDataRequest(string[] fileIds, string pageId, string observeeId, bool downloadNode) : IRequest<GetFileListDataResponse>
{
    public string[] FileIds { get; } = fileIds;
    public string PageId { get; } = pageId;
    public string ObserveeId { get; } = observeeId;
    public bool DownloadNode { get; } = downloadNode;
}
