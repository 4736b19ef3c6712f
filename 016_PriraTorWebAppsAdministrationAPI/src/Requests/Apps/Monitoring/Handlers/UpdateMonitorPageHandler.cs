/*
 * Updates an existing monitoring page in place. The caller must hold edit permission on the page,
 * and a changed id must not collide with another page. The new observees are checked against the
 * allowed monitor paths. The request model is then mapped onto the cached MTF page, and the page
 * service is told about the update. Settings are saved only after all of these steps have run.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Serilog;
using System.Net;
using System.Security.Principal;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring.Handlers;

internal class UpdateMonitorPageHandler : IRequestHandler<UpdateMonitorPage>
{
    private static readonly IMapper Mapper = getMapper();
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IPageService _pageService;
    private readonly IPermissionsService _permissionsService;
    private readonly IPrincipal _user;
    private readonly SettingsManager _settings;
    private readonly ILogger _logger = Log.ForContext<UpdateMonitorPageHandler>();

    public UpdateMonitorPageHandler(SettingsManager settings, IPageService pageService, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
    {
        _settings = settings;
        _pageService = pageService;
        _user = user;
        _permissionsService = permissionsService;
        _adminPermissionService = adminPermissionService;
    }

    public async Task Handle(UpdateMonitorPage request, CancellationToken cancellationToken)
    {
        // Permission is checked on request.Id, the id being updated, not on the id carried in the
        // model.
        Guard(request.Id);

        // Next the id in the model is checked; it may differ from request.Id when the page is
        // being renamed.
        await guardExisting(request);

        MonitorPageHelpers.HasValidMonitorPaths(request.Page.Observee, _settings.Cached.MTFAllowedPaths);

        update(request);

        await _settings.Save(true);
    }

    private static IMapper getMapper() =>
        new MapperConfiguration(expression =>
        {
            expression.AddProfile<AdministrationMonitorPageProfile>();
        }).CreateMapper();

    private void update(UpdateMonitorPage request)
    {
        // Found by its current id. The cached object itself is changed, so the mapping alters the
        // settings that Save later writes.
        var sourcePage = _settings.Cached.AppPages.OfType<MTFPage>().FirstOrDefault(appPage => appPage.Id == request.Id);

        if (sourcePage is null)
        {
            // Raised both when no page has this id and when the page exists but is not an MTF
            // page.
            throw new System.InvalidOperationException("Cannot update page that is not an MTF page");
        }

        Mapper.Map(request.Page, sourcePage);

        // Passes the old id, because after mapping sourcePage may already carry the new one.
        _pageService.UpdatePage(sourcePage, request.Id);
    }

    private void Guard(string pageId)
    {
        var wantedPermissions = "http://webapps.prirator.com/authorization/operations/page#edit";
        var resource = AppPageOwnerResource.ForPage(pageId);

        if (!_permissionsService.Authorize(_user, resource, wantedPermissions))
        {
            throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
        }
    }

    private Task guardExisting(UpdateMonitorPage request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);

        // Keeping the same id is always allowed; otherwise the lookup below would find the page
        // itself and reject the update.
        if (request.Page.Id == request.Id)
        {
            return Task.CompletedTask;
        }

        // For a new id, a page of any type that already uses it blocks the rename. For example,
        // renaming page "a" to "b" fails while a page "b" exists.
        var existingPages = _pageService.GetPages().Where(p => p.Id == request.Page.Id);

        if (!existingPages.Any())
        {
            return Task.CompletedTask;
        }

        _logger.Warning("Found existing page with id: {id}", request.Page.Id);

        throw new System.InvalidOperationException("Page with id: " + request.Page.Id + " already found");
    }
}
