/*
 * Handles creating, reading and updating quick-link pages as MediatR requests. Create checks that
 * no stored page already uses the incoming page id, maps the model onto a new QLAPage and hands it
 * to the page service. Get checks the caller's edit permission, finds the page among the cached
 * app pages, maps it to the API model and lets the permission strategy fill in its permissions.
 * Update checks permission, rejects an id change that would collide with another page, maps the
 * model onto the stored page and passes it to the page service with the id from the request.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.QuickLinks;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.QuickLinks;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.QuickLinks.Handlers
{
    public class CreateQuickLinkPageHandler : IRequestHandler<CreateQuickLinkPage, string>
    {
        private readonly IPageService _pageService;
        private readonly ILogger _logger = Log.ForContext<CreateQuickLinkPageHandler>();

        public CreateQuickLinkPageHandler(IPageService pageService)
        {
            _pageService = pageService;
        }
        /// <summary>
        /// Built once per handler type from the quick-link profile and shared by every instance. It
        /// is set up before any instance constructor runs.
        /// </summary>
        private static readonly IMapper Mapper = createMapper();

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile(new AdministrationQuickLinkPageProfile());
            });
            return config.CreateMapper();
        }

        public async Task<string> Handle(CreateQuickLinkPage request, CancellationToken cancellationToken)
        {
            // Runs before mapping, so the check uses the id in the incoming model. A duplicate
            // throws InvalidOperationException and nothing is created.
            await guardExisting(request);
            var page = new QLAPage();
            await updatePage(page, request.Page);
            _pageService.CreatePage(page);
            // Returns the id the new page holds after mapping.
            return page.Id;
        }

        private Task updatePage(QLAPage page, QuickLinkPage model)
        {
            // Maps onto the given instance rather than creating one, so members the profile
            // doesn't set keep their current values.
            Mapper.Map(model, page);
            return Task.CompletedTask;
        }

        private Task guardExisting(CreateQuickLinkPage request)
        {
            _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
            // A match on any stored page, of any page type, blocks creation.
            if (!_pageService.GetPages().Where(p => p.Id == request.Page.Id).Any())
            {
                return Task.CompletedTask;
            }
            _logger.Warning("Found existing page with id: {id}", request.Page.Id);
            // Thrown directly rather than as a faulted task, so it surfaces at the call in Handle.
            throw new InvalidOperationException($"Page with id: {request.Page.Id} already found");
        }
    }

    public class GetQuickLinkPageHandler : IRequestHandler<GetQuickLinkPage, QuickLinkPage>
    {
        private readonly SettingsManager _settings;
        private readonly IPermissionsPostMapStrategy _permissionMapper;
        private readonly IPrincipal _user;
        private readonly IPermissionsService _permissionsService;
        private readonly IAdminPermissionService _adminPermissionService;
        private readonly ILogger _logger = Log.ForContext<GetQuickLinkPageHandler>();

        private static readonly IMapper Mapper = getMapper();

        public GetQuickLinkPageHandler(
            SettingsManager settings,
            IPermissionsPostMapStrategy permissionMapper,
            IPrincipal user,
            IPermissionsService permissionsService,
            IAdminPermissionService adminPermissionService
            )
        {
            _settings = settings;
            _permissionMapper = permissionMapper;
            _user = user;
            _permissionsService = permissionsService;
            _adminPermissionService = adminPermissionService;
        }

        public async Task<QuickLinkPage> Handle(GetQuickLinkPage request, CancellationToken cancellationToken)
        {
            // Authorization runs before the lookup, so a caller without edit rights gets
            // Unauthorized even when the id doesn't exist.
            Guard(request.Id);
            var page = getPage(request);
            var model = Mapper.Map<QuickLinkPage>(page);
            // Permissions are added to the mapped model, not the stored page, and are awaited
            // before the model is returned.
            await _permissionMapper.RehydratePagePermissions(model);
            return model;
        }

        private static IMapper getMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<AdministrationQuickLinkPageProfile>();
            });
            return config.CreateMapper();
        }

        private void Guard(string pageId)
        {
            // Asks whether the current user may perform the page edit operation on the owner
            // resource for this page id. Reading a page needs the same right as editing it.
            var hasPermission = _permissionsService.Authorize(_user,
                AppPageOwnerResource.ForPage(pageId),
                "http://webapps.prirator.com/authorization/operations/page#edit");
            if (!hasPermission)
            {
                 throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
            }
        }

        private QLAPage getPage(GetQuickLinkPage request)
        {
            // Reads the cached settings rather than the page service. A page of another type with
            // the same id is skipped, so it is reported as not found.
            var page = _settings.Cached.AppPages.OfType<QLAPage>().FirstOrDefault(p => p.Id == request.Id);
            if (page == null)
            {
                throw new AppPageNotFoundException(request.Id);
            }
            return page;
        }
    }

    public class UpdateQuickLinkPageHandler : IRequestHandler<UpdateQuickLinkPage>
    {
        private readonly IPageService _pageService;
        private readonly IPrincipal _user;
        private readonly IPermissionsService _permissionsService;
        private readonly IAdminPermissionService _adminPermissionService;

        private static IMapper createMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile(new AdministrationQuickLinkPageProfile());
            });
            return config.CreateMapper();
        }

        private static readonly IMapper Mapper = createMapper();
        private readonly ILogger _logger = Log.ForContext<UpdateQuickLinkPageHandler>();

        public UpdateQuickLinkPageHandler(
            IPageService pageService, 
            IPrincipal user, 
            IPermissionsService permissionsService, 
            IAdminPermissionService adminPermissionService
            )
        {
            _pageService = pageService;
            _user = user;
            _permissionsService = permissionsService;
            _adminPermissionService = adminPermissionService;
        }


        public async Task Handle(UpdateQuickLinkPage request, CancellationToken cancellationToken)
        {
            // Permission is checked first, then the id collision, then the lookup, so no page
            // query happens for a caller without edit rights.
            Guard(request.Id);        
            await guardExisting(request);
            var page = await getPage(request);
            await updatePage(page, request.Page);
            // The request id goes alongside the page because mapping may have replaced page.Id
            // with the new id from the model.
            _pageService.UpdatePage(page, request.Id);
        }

        private Task updatePage(QLAPage page, QuickLinkPage model)
        {
            Mapper.Map(model, page);
            return Task.CompletedTask;
        }

        private Task<QLAPage> getPage(UpdateQuickLinkPage request)
        {
            _logger.Debug("Getting existing page id: {id}", request.Id);
            // Deferred query: Any, Count and First each enumerate it again.
            var found = _pageService.GetPages().Where(p => p.Id == request.Id);
            if (!found.Any())
            {
                _logger.Warning("Page id: {id} could not be found", request.Id);
                _logger.Debug("Dispatching not found response");
                throw new InvalidOperationException("Page could not be found");
            }
            // Duplicates are tolerated: a warning is logged and the first match is used.
            if (found.Count() > 1)
            {
                _logger.Warning("Multiple pages found. assuming first page");
            }
            var existing = found.First();
            // A matching page of another type is rejected rather than converted.
            if (!(existing is QLAPage page))
            {
                _logger.Warning("Page type is not a valid Indexing page");
                throw new InvalidOperationException("Invalid existing page type");
            }
            return Task.FromResult(page);
        }

        private void Guard(string pageId)
        {
            var hasPermission = _permissionsService.Authorize(_user,
                AppPageOwnerResource.ForPage(pageId),
                "http://webapps.prirator.com/authorization/operations/page#edit");
            if (!hasPermission)
            {
                 throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
            }
        }

        private Task guardExisting(UpdateQuickLinkPage request)
        {
            _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
            // Keeping the same id skips the check, because the page being updated would otherwise
            // match itself. For example, Id "a" with Page.Id "a" passes, while Id "a" with Page.Id
            // "b" throws if any page "b" exists.
            if (request.Page.Id == request.Id) return Task.CompletedTask;
            if (!_pageService.GetPages().Where(p => p.Id == request.Page.Id).Any())
            {
                return Task.CompletedTask;
            }
            _logger.Warning("Found existing page with id: {id}", request.Page.Id);
            throw new InvalidOperationException($"Page with id: {request.Page.Id} already found");
        }
    }

}
