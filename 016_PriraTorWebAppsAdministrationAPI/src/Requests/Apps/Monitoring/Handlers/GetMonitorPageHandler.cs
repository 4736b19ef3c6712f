/*
 * Returns one monitoring page for editing. The caller must hold edit permission on the page, and
 * the page is looked up among the cached MTF pages. Its stored observees are mapped and passed to
 * the monitor path helper with the allowed paths. The page is then mapped to the API model, and
 * the permission mapper fills permissions onto that model before it is returned.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;
using System.Security.Principal;
using Observee = PriraTor.WebApps.Administration.API.Models.Apps.Monitoring.Observee;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring.Handlers;

public class GetMonitorPageHandler : IRequestHandler<GetMonitorPage, MonitorPage>
{
    private static readonly IMapper Mapper = createMapper();
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IPermissionsService _permissionsService;
    private readonly IPermissionsPostMapStrategy _permissionMapper;
    private readonly IPrincipal _user;
    private readonly SettingsManager _manager;

    public GetMonitorPageHandler(SettingsManager manager, IPermissionsPostMapStrategy permissionMapper, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
    {
        _manager = manager;
        _permissionMapper = permissionMapper;
        _user = user;
        _permissionsService = permissionsService;
        _adminPermissionService = adminPermissionService;
    }

    public async Task<MonitorPage> Handle(GetMonitorPage request, CancellationToken cancellationToken)
    {
        // Authorization runs before the lookup, so an unauthorized caller gets Unauthorized even
        // for an id that does not exist.
        Guard(request.PageId);

        // Only MTF pages are matched, so an id that belongs to a page of another type behaves like
        // a missing one.
        var sourcePage = _manager.Cached.AppPages.OfType<MTFPage>().FirstOrDefault(p => p.Id == request.PageId);
        if (sourcePage == null)
        {
            // A missing page yields null rather than an exception.
            return null;
        }

        // The stored observees are first mapped to the API Observee array, the type the helper
        // takes in the create and update handlers.
        MonitorPageHelpers.HasValidMonitorPaths(Mapper.Map<Observee[]>(sourcePage.Observees), _manager.Cached.MTFAllowedPaths);

        var model = Mapper.Map<MonitorPage>(sourcePage);

        // Runs after mapping, so it works on the finished API model.
        await _permissionMapper.RehydratePagePermissions(model);

        return model;
    }

    private static IMapper createMapper() => 
        new MapperConfiguration(expression =>
        {
            expression.AddProfile<AdministrationMonitorPageProfile>();
        }).CreateMapper();

    private void Guard(string pageId)
    {
        var wantedPermissions = "http://webapps.prirator.com/authorization/operations/page#edit";
        // The check targets the page's owner resource with the edit operation rather than a read
        // operation, because the page is fetched in order to be edited.
        var resource = AppPageOwnerResource.ForPage(pageId);

        if (!_permissionsService.Authorize(_user, resource, wantedPermissions))
        {
            throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
        }
    }
}
