/*
 * Asks for one submission, named by its Guid, to be rendered into a DownloadFormResponse.
 */
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class DownloadFormRequest : IRequest<DownloadFormResponse>
{
    public Guid SubmissionId { get; }
    
    public DownloadFormRequest(Guid submissionId)
    {
        SubmissionId = submissionId;
    }

}
