/*
 * Handles a MediatR request that replaces an existing forms page, identified by the route id, with
 * the API model. The order is fixed. First the caller must be authorized to edit that page. Next,
 * the model's id may differ from the route id only if no other page uses it. Then the cached
 * DFAPage is found, overwritten by AutoMapper, and given the model's fields and payment settings.
 * Finally it is passed to the page service under the route id and saved with an event sent.
 */
using System.Net;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Forms;
using PriraTor.WebApps.Administration.API.Requests.Features.Payments;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using FluentValidation;
using MediatR;
using Serilog;
using System.Security.Principal;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;
internal static class UpdateFormsPage
{
    public class Request : IRequest
    {
        /// <summary>
        /// Id of the page being edited. Page.Id may differ from it, and guardExisting then checks
        /// the new id for clashes.
        /// </summary>
        public string Id { get; }

        public FormsPage Page { get; }

        public Request(string id, FormsPage page)
        {
            Id = id;
            Page = page;
        }
    }

    public class Handler : IRequestHandler<Request>
    {
        private readonly IPageService _pageService;
        private readonly SettingsManager _settingsManager;
        private readonly IFieldPostMapStrategy _fieldStrategy;
        private readonly IPaymentModelStrategy _paymentStrategy;
        private readonly IPrincipal _user;
        private readonly IPermissionsService _permissionsService;
        private readonly IAdminPermissionService _adminPermissionService;
        private readonly ILogger _logger = Log.ForContext<Handler>();

        /// <summary>
        /// A single mapper built from the forms page profile, held in a static field and shared by
        /// every handler instance.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<AdministrationFormsPageProfile>();
        }).CreateMapper();

        public Handler(
            SettingsManager settingsManager,
            IFieldPostMapStrategy fieldStrategy,
            IPaymentModelStrategy paymentStrategy,
            IPageService pageService,
            IPrincipal user,
            IPermissionsService permissionsService,
            IAdminPermissionService adminPermissionService)
        {
            _settingsManager = settingsManager;
            _fieldStrategy = fieldStrategy;
            _paymentStrategy = paymentStrategy;
            _pageService = pageService;
            _user = user;
            _permissionsService = permissionsService;
            _adminPermissionService = adminPermissionService;
        }

        public async Task Handle(Request request, CancellationToken cancellationToken)
        {
            // Authorization comes first and uses the route id, so nothing is read or changed for a
            // caller who cannot edit that page.
            Guard(request.Id);

            await guardExisting(request);

            // If no cached DFAPage has this id, the result is null, and that null flows on into
            // updatePage.
            var page = getPage(request.Id);

            await updatePage(page, request.Page);
            // UpdatePage receives the original route id alongside the updated page, whose Id may
            // now be the model's new id.
            _pageService.UpdatePage(page, request.Id);

            await _settingsManager.Save(sendEvent: true);
        }

        /// <summary>
        /// Maps the model onto the existing DFAPage instance rather than a new one, so the cached
        /// object itself changes. It then hands the fields and payments to their strategies.
        /// </summary>
        private Task updatePage(DFAPage page, FormsPage model)
        {
            Mapper.Map(model, page);

            _fieldStrategy.FromModel(model.Fields, page.Fields);

            _paymentStrategy.FromModel(model.Payments, page.Payments);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Throws HttpResponseException with 401 Unauthorized when the permission service denies
        /// the page edit operation to the current principal on this page's owner resource.
        /// </summary>
        private void Guard(string pageId)
        {
            if(!_permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit"))
            {
                throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
            }
        }

        /// <summary>
        /// Searches only the cached app pages of DFAPage type. A page of another type with the same
        /// id is ignored, and the result is then null.
        /// </summary>
        private DFAPage getPage(string existingId)
        {
            return _settingsManager
                .Cached
                .AppPages
                .OfType<DFAPage>()
                .FirstOrDefault(p => p.Id == existingId)!;
        }

        /// <summary>
        /// Allows the update when the model keeps the route id, or when no existing page has the
        /// new id; otherwise it logs a warning and throws InvalidOperationException. For example,
        /// with route id a and model id b, it throws if a page b already exists.
        /// </summary>
        private Task guardExisting(Request request)
        {
            _logger.Debug("Checking for existing page id: {id}", request.Page.Id);

            // When the ids match, the only page found would be this page itself, so the lookup is
            // skipped.
            if (request.Page.Id == request.Id)
            {
                return Task.CompletedTask;
            }

            if (!_pageService.GetPages().Where(p => p.Id == request.Page.Id).Any())
            {
                return Task.CompletedTask;
            }

            _logger.Warning("Found existing page with id: {id}", request.Page.Id);
            throw new InvalidOperationException($"Page with id: {request.Page.Id} already found");
        }
    }
}
