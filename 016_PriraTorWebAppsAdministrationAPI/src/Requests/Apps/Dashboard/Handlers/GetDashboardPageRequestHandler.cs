/*
 * Loads one dashboard page for editing and returns it as an API model. Handle first checks that
 * the current user may perform the page edit operation on that page id, and throws 401 otherwise.
 * It then looks up the DPDPage in the cached app pages and throws 404 if there is none. The page
 * is mapped with the shared dashboard page profile, its fields are converted by the field
 * strategy, and its permissions are filled back in by the permissions strategy before the model is
 * returned.
 */
using System.Net;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.Extensions.Logging;
using System.Security.Principal;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard.Handlers;

internal class GetDashboardPageRequestHandler : IRequestHandler<GetDashboardPageRequest, DashboardPage>
{
    /// <summary>
    /// Created once per type by getMapper and shared across all instances of the handler.
    /// </summary>
    private static readonly IMapper Mapper = getMapper();
    
    private readonly SettingsManager _settings;
    private readonly ILogger<GetDashboardPageRequestHandler> _logger;
    private readonly IFieldPostMapStrategy _fieldStrategy;
    private readonly IPermissionsPostMapStrategy _permissionMapper;
    
    private readonly IPrincipal _user;
    private readonly IPermissionsService _permissionsService;
    private readonly IAdminPermissionService _adminPermissionService;

    private static IMapper getMapper()
    {
        var configuration = new MapperConfiguration(cfg => cfg.AddProfile<AdministrationDashboardPageProfile>());

        return configuration.CreateMapper();
    }
    
    public GetDashboardPageRequestHandler(SettingsManager settings, IFieldPostMapStrategy fieldStrategy, ILogger<GetDashboardPageRequestHandler> logger, IPermissionsPostMapStrategy permissionMapper, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
    {
        _settings = settings;
        _fieldStrategy = fieldStrategy;
        _logger = logger;
        _permissionMapper = permissionMapper;
        _user = user;
        _permissionsService = permissionsService;
        _adminPermissionService = adminPermissionService;
    }

    public async Task<DashboardPage> Handle(GetDashboardPageRequest request, CancellationToken cancellationToken)
    {
        // Authorization runs before the lookup, so a caller without edit rights gets 401 even for
        // an id that does not exist.
        Guard(request.Id);
        
        var page = getPage(request);
        var model = Mapper.Map<DashboardPage>(page);

        // The mapped model is completed in two steps: fields are converted from the stored page,
        // then permissions are rehydrated onto the model itself.
        await _fieldStrategy.ToModel(page.Fields, model.Fields);
        await _permissionMapper.RehydratePagePermissions(model);

        return model;
    }
    
    private void Guard(string pageId)
    {
        // Authorization is keyed on the page owner resource for this id and the page edit
        // operation, so reading a page here needs the same right that the update handler requires
        // for saving it.
        var isAllowed = _permissionsService.Authorize(
            _user, 
            AppPageOwnerResource.ForPage(pageId), 
            "http://webapps.prirator.com/authorization/operations/page#edit");

        if (!isAllowed)
        {
            throw new HttpResponseException(
                HttpStatusCode.Unauthorized,
                "Unable to edit this page");
        }
    }

    private DPDPage getPage(GetDashboardPageRequest request)
    {
        // Only DPDPage entries are searched, so a page of another type with this id is reported as
        // not found.
        var page = _settings.Cached.AppPages
            .OfType<DPDPage>()
            .FirstOrDefault(p => p.Id == request.Id);

        if (page == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound, $"page {request.Id} could not be found");
        }

        return page;
    }
}
