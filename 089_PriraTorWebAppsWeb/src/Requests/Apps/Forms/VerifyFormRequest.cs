/*
 * Carries a session id, form id, verification token and page id, and is answered with the same
 * SubmitResultModel as a submit. Every value can still be set after construction.
 */
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using System;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class VerifyFormRequest : IRequest<SubmitResultModel>
{
    public VerifyFormRequest(Guid sessionId, Guid formId, string verifyToken, string pageId)
    {
        SessionId = sessionId;
        FormId = formId;
        VerifyToken = verifyToken;
        PageId = pageId;
    }

    public Guid SessionId { get; set; }

    public Guid FormId { get; set; }

    public string VerifyToken { get; set; }

    public string PageId { get; set; }
}
