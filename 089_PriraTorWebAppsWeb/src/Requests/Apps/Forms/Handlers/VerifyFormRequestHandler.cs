/*
 * Checks a form against a verification token and, if they match, submits the stored form through
 * MediatR with validation skipped. Handle first calls guardPage, which needs the page to be
 * enabled and then either publicly linked or viewable by the current user. After that it needs the
 * session for the page, the form with the given id and an exact token match. It raises
 * KeyNotFoundException when any of these is missing. It then sends a SubmitFormRequest for the
 * form's own page and returns that result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers
{
    public class VerifyFormRequestHandler : IRequestHandler<VerifyFormRequest, SubmitResultModel>
    {
       
        private readonly IMediator _mediator;
        private readonly ISessionService _sessionService;
        private readonly FormsReadContext _readContext;
        private readonly IPrincipal _user;
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IPermissionsService _authz;
        /// <summary>
        /// Serilog logger tied to this handler type.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<VerifyFormRequestHandler>();
        
        public VerifyFormRequestHandler(IMediator mediator,
                                        ISessionService sessionService,
                                        FormsReadContext readContext,
                                        IPrincipal user,
                                        IPageLocator<IFormsPage> pageLocator,
                                        IPermissionsService authz)
        {
            _mediator = mediator;
            _sessionService = sessionService;
            _readContext = readContext;
            _user = user;
            _pageLocator = pageLocator;
            _authz = authz;
        }


        public async Task<SubmitResultModel> Handle(VerifyFormRequest request, CancellationToken cancellationToken)
        {
            // Check the page
            var page = guardPage(request.PageId);
            
            // For a linked forms page, the session is looked up under the target page's id;
            // otherwise under the page's own id.
            var session = await _sessionService.GetSession(request.SessionId, (page as ILinkedFormsPage)?.Page.Id ?? page.Id, cancellationToken);
            if (session == null)
            {
                throw new KeyNotFoundException();
            }
            
            // The form is found by id alone and is not checked against the requested page.
            var form = _readContext.Forms.FirstOrDefault(form => form.Id == request.FormId);
            if (form == null)
            {
                throw new KeyNotFoundException();
            }
            if (!Equals(request.FormId, form.Id))
            {
                throw new KeyNotFoundException();
            }
            // The comparison is exact and case-sensitive; a wrong token throws the same exception
            // as a missing form, so the caller can't tell the two apart.
            if (!string.Equals(request.VerifyToken, form.VerificationToken))
            {
                throw new KeyNotFoundException();
            }
            // The payload is null and the page id comes from the stored form, not the request.
            // SkipValidation tells the submit handler not to validate again, and the session and
            // form ids link the submission to what is already saved.
            var submitFormRequest = new SubmitFormRequest(null, form.PageId, _user)
            {
                SkipValidation = true,
                SessionId = request.SessionId.ToString(),
                FormId = form.Id
            };
            var result = await _mediator.Send(submitFormRequest, cancellationToken);
            return result;
        }
        
        /// <summary>
        /// Returns the page only if it is enabled and either publicly linked or allowed for the
        /// user. A disabled page throws KeyNotFoundException and a failed permission check throws
        /// UnauthorizedAccessException.
        /// </summary>
        private IFormsPage guardPage(string pageId)
        {
            var page = _pageLocator.GetPage(pageId);
            
            if (!page.Enabled)
            {
                throw new KeyNotFoundException();
            }

            // A public link lets anyone open the page, so the permission check below is skipped.
            if (isPublicLinked(page, out var linked))
            {
                return page;
            }

            // Permission is checked against the base page's id, so linked and base pages share one
            // set of permissions.
            if (!_authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            {
                throw new UnauthorizedAccessException();
            }
            return page;
        }
        
        /// <summary>
        /// True only for an ILinkedFormsPage whose link is public; in that case linked is set to
        /// the page, otherwise it is null.
        /// </summary>
        private static bool isPublicLinked(IFormsPage page, out ILinkedFormsPage linked)
        {
            linked = null;
            if (page is ILinkedFormsPage isLinked && isLinked.Link.IsPublic)
            {
                linked = isLinked;
                return true;
            }
            return false;
        }
    }
}
