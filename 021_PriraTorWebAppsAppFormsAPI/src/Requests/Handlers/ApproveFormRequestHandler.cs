/*
 * Handles a reviewer's decision on a submitted form. It loads the form through the mediator,
 * resolves the form's page and checks that the current user may manage that page. It then reads
 * the chosen action from the posted form fields and dispatches to approve, reject, delete or
 * cancel. Every successful path ends in the same response: the form id plus a redirect back to the
 * page's form management view. A missing form returns the NotFound response instead of throwing,
 * while a missing permission, an unknown action or no remaining quota all throw.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Forms.Throughput;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Util.Encoding;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using MediatR;
using Microsoft.Extensions.Primitives;
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers
{
    using FormModel = PriraTor.WebApps.Forms.Models.FormModel;
    public class ApproveFormRequestHandler : IRequestHandler<ApproveFormRequest, ApproveFormResponse>
    {
        private readonly IPermissionsService _authz;
        private readonly IPrincipal _user;
        private readonly IPageManagementService _pageManagement;
        private readonly IMediator _mediator;
        private readonly ILogger<ApproveFormRequestHandler> _logger;
        private readonly IFormStorageRepository _formStorage;
        private readonly IUrlHelper _url;
        private readonly IFormMetadataFactory _metadataFactory;
        /// <summary>
        /// Used only to Base64-encode the route JSON placed in the redirect URL.
        /// </summary>
        private readonly EncodingHelper _encoding;
        /// <summary>
        /// Consulted only on approval, and only after the posted metadata has been built.
        /// </summary>
        private readonly IQuotaFacade _quotaFacade;

        public ApproveFormRequestHandler(IPermissionsService authz, IPrincipal user, IPageManagementService pageManagement, IMediator mediator,
            IFormStorageRepository formStorage, IUrlHelper url,
            IFormMetadataFactory metadataFactory, EncodingHelper encoding,
            ILogger<ApproveFormRequestHandler> logger, IQuotaFacade quotaFacade)
        {
            _authz = authz;
            _user = user;
            _pageManagement = pageManagement;
            _mediator = mediator;
            _formStorage = formStorage;
            _url = url;
            _metadataFactory = metadataFactory;
            _encoding = encoding;
            _logger = logger;
            _quotaFacade = quotaFacade;
        }

        /// <summary>
        /// The page id used for the permission check comes from the stored form, not from the
        /// request, so the check always applies to the page that owns the form.
        /// </summary>
        public async Task<ApproveFormResponse> Handle(ApproveFormRequest request, CancellationToken cancellationToken)
        {
            var form = await getForm(request.FormId, cancellationToken);

            if (form is null)
            {
                _logger.LogDebug("Form {formId}, not found", request.FormId);

                return ApproveFormResponse.NotFound;
            }

            var page = _pageManagement.GetPage<IFormsPage>(form.PageId);

            // Throws UnauthorizedAccessException, so no action below runs for a user without
            // manage rights.
            guard(page.Id);

            var actionString = getFormAction(request);
            _logger.LogTrace("Form Action: {actionString}", actionString ?? "none");
            // Matching is exact and case-sensitive. A present but empty action value converts to
            // null and, like any unlisted value such as "Approve", falls to the default case.
            switch (actionString)
            {
                case "approve":
                    return await approveForm(form, page, request, cancellationToken);
                case "reject":
                    return await rejectForm(form, page, request, cancellationToken);
                case "delete":
                    return await deleteForm(form, page, request, cancellationToken);
                case "cancel": // no op
                    return await cancelApproval(form, page, request);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Sends the delete command with the current user's id, then removes the stored copy for
        /// the form's page. The storage delete is only persisted by the Commit that follows.
        /// </summary>
        private async Task<ApproveFormResponse> deleteForm(FormModel form, IFormsPage page, ApproveFormRequest request,
            CancellationToken cancellationToken)
        {
            await _mediator.Send(new DeleteFormCommand(form.Id, _user.GetUserId()), cancellationToken);
            await _formStorage.DeleteForm(form.Id, form.PageId, cancellationToken);
            await _formStorage.Commit();
            return getCompletedResponse(request, page);
        }

        /// <summary>
        /// Nothing is changed; the caller just gets the usual redirect back to the management list.
        /// </summary>
        private Task<ApproveFormResponse> cancelApproval(FormModel form, IFormsPage page, ApproveFormRequest request)
        {
            return Task.FromResult(getCompletedResponse(request, page));
        }

        /// <summary>
        /// Builds metadata from the posted fields against the page's field definitions and uses the
        /// "reject.comments" entry as the rejection comment. If that entry is not a single-value
        /// item, the cast yields null and the command is sent with no comment. Unlike approve and
        /// delete, the user is identified here by identity name rather than user id.
        /// </summary>
        private async Task<ApproveFormResponse> rejectForm(FormModel form, IFormsPage page, ApproveFormRequest request, CancellationToken cancellationToken)
        {
            var metadata = await getMetadata(page.Fields, request.Form, cancellationToken);
            var reason = metadata["reject.comments"] as SingleMetadataItem;

            await _mediator.Send(new RejectFormCommand(form.Id, _user.Identity.Name)
            {
                Comment = reason?.Value
            }, cancellationToken);

            return getCompletedResponse(request, page);
        }

        /// <summary>
        /// The redirect targets the Home controller's SinglePageApplication action. Its path value
        /// is the named route "pages/forms/manage/forms" with the page id, serialised to JSON and
        /// then Base64-encoded; for page "p1" that is the JSON of that route with pageId "p1".
        /// </summary>
        private ApproveFormResponse getCompletedResponse(ApproveFormRequest request, IFormsPage page)
        {
            return new ApproveFormResponse
            {
                FormId = request.FormId,
                RedirectUrl = _url.Action(
                    "SinglePageApplication",
                    "Home",
                    new
                    {
                        path = _encoding.ToBase64(
                            RouteBuilder.Instance.Named("pages/forms/manage/forms")
                                .WithParameter("pageId", page.Id)
                                .Build()
                                .AsJson())
                    })
            };
        }

        /// <summary>
        /// Metadata is built before the quota is checked, and the quota check comes before the
        /// approve command. When no quota is left, the request fails with 402 Payment Required and
        /// the approve command is never sent.
        /// </summary>
        private async Task<ApproveFormResponse> approveForm(FormModel form, IFormsPage page, ApproveFormRequest request,
            CancellationToken cancellationToken)
        {

            await update(form, page, request.Form, cancellationToken);

            var canApprove = await _quotaFacade.CanProcess();
            if (!canApprove)
            {
                throw new HttpResponseException(HttpStatusCode.PaymentRequired, "No Forms quota available");
            }

            await _mediator.Send(new ApproveFormCommand(form.Id, _user.GetUserId()), cancellationToken);

            return getCompletedResponse(request, page);
        }

        private async Task update(FormModel form, IFormsPage page, IEnumerable<KeyValuePair<string, StringValues>> requestForm, CancellationToken cancellationToken)
        {
            var metaData = await getMetadata(page.Fields, requestForm, cancellationToken);
        }

        /// <summary>
        /// Shared by approve and reject: the posted values and the page's field definitions go to
        /// the factory together with the flag set to true.
        /// </summary>
        private Task<IMetadataCollection> getMetadata(IEnumerable<Field> pageFields, IEnumerable<KeyValuePair<string, StringValues>> requestForm,
            CancellationToken cancellationToken)
        {
            return _metadataFactory.From(requestForm, pageFields, cancellationToken, true);
        }

        /// <summary>
        /// Copies the posted pairs into a dictionary and reads "norvetra.action". A missing key
        /// throws KeyNotFoundException and a repeated key makes ToDictionary throw
        /// ArgumentException, both before the switch in Handle is reached. The StringValues found
        /// is converted to string implicitly.
        /// </summary>
        private static string? getFormAction(ApproveFormRequest message)
        {
            return message.Form.ToDictionary(pair => pair.Key, pair => pair.Value)["norvetra.action"];
        }

        /// <summary>
        /// The query result's Form may be null, which Handle treats as not found.
        /// </summary>
        private async Task<FormModel?> getForm(Guid formId, CancellationToken cancellationToken)
        {
            var formResult = await _mediator.Send(new FormQuery(formId), cancellationToken);

            return formResult.Form;
        }

        /// <summary>
        /// Passes only when the user holds the Manage operation on the page's forms resource.
        /// Otherwise it logs the user name and page id at debug level and throws
        /// UnauthorizedAccessException.
        /// </summary>
        private void guard(string pageId)
        {
            if (_authz.Authorize(_user, FormsResource.ForPage(pageId), FormsOperations.Page.Manage))
            {
                return;
            }

            _logger.LogDebug("User {userId} has no privileges to approve forms for page {pageId}",
                _user.Identity.Name,
                pageId);

            throw new UnauthorizedAccessException();
        }
    }
}
