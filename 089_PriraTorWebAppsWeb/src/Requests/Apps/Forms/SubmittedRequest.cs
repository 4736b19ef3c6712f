/*
 * Asks for a SubmittedResponse given a form id, a submission id and the user. Both ids are kept as
 * raw strings, not Guids.
 */
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using System.Security.Principal;
using PriraTor.WebApps.Authorization.Contracts.Pages;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Submissions.Queries;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class SubmittedRequest : IRequest<SubmittedResponse>
{
    public string FormId { get; }
    public string SubmissionId { get; }
    public IPrincipal User { get; }

    public SubmittedRequest(string formId, string submissionId, IPrincipal user)
    {
        FormId = formId;
        SubmissionId = submissionId;
        User = user;
    }
}
