/*
 * Asks for a string result given a form id, a page id and a session id. All three values can still
 * be set after construction.
 */
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Forms.Send;
using System;
using System.Security.Principal;
using PriraTor.WebApps.Authorization.Contracts.Pages;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Forms.Send.ConfirmationToken;
using PriraTor.WebApps.Forms.Send.Internal;
using PriraTor.WebApps.Forms.Submissions.Queries;
using Microsoft.AspNetCore.Http;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class SendVerificationEmailRequest : IRequest<string>
{
    public Guid FormId { get; set; }
    public Guid SessionId { get; set; }
    public string PageId { get; set; }

    /// <summary>
    /// The parameter order is form id, page id, session id, which differs from the property order,
    /// so positional calls must follow this signature.
    /// </summary>
    public SendVerificationEmailRequest(Guid formId, string pageId, Guid sessionId )
    {
        FormId = formId;
        PageId = pageId;
        SessionId = sessionId;
    }
}
