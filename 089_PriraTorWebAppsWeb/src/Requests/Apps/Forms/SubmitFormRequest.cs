/*
 * Carries a posted form collection for one page together with the user. It also holds an optional
 * session id, an optional form id and a flag to skip validation, and is answered with a
 * SubmitResultModel.
 */
using PriraTor.WebApps.Web.Models.Fields;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Microsoft.AspNetCore.Http;
using System;
using System.Security.Principal;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class SubmitFormRequest : IRequest<SubmitResultModel>
{
    public SubmitFormRequest(IFormCollection form, string pageId, IPrincipal user)
    {
        User = user;
        PageId = pageId;
        Form = form;
        
    }

    public string SessionId { get; set; }

    public string PageId { get; }

    public IFormCollection Form { get; }

    public IPrincipal User { get; }

    public bool SkipValidation { get; set; }
    public Guid? FormId { get; set; }

    /// <summary>
    /// ActionKey is a single constant key. Actions holds the three constant action strings defined
    /// alongside it.
    /// </summary>
    public const string ActionKey = "norvetra.action";

    public struct Actions
    {
        public const string Save = "save";
        public const string Submit = "submit";
        public const string Cancel = "cancel";
    }

}
