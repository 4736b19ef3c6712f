/*
 * Carries the submission id and page id that DownloadFormRequestHandler uses to fetch, authorize
 * and render a submission for download.
 */
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class DownloadFormRequest : IRequest<DownloadFormResponse>
{
    public Guid SubmissionId { get; }

    public string PageId { get; }
    
    public DownloadFormRequest(Guid submissionId, string pageId)
    {
        SubmissionId = submissionId;
        PageId = pageId;
    }

}
