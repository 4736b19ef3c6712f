/*
 * Answers the query for one custom barcodes page. The caller must hold edit permission on that
 * page. The page is then looked up by id in the cached settings, mapped to the API model, and has
 * its permission data filled in before it is returned. Because the permission check runs before
 * the lookup, a caller without access gets 401 even for an id that does not exist.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.CustomBarcodes;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomBarcode;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Serilog;
using System.Net;
using System.Security.Principal;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.CustomBarcodes.Handlers;

internal class GetCustomBarcodesPageRequestHandler : IRequestHandler<GetCustomBarcodesPageRequest, CustomBarcodesPage>
{
    private readonly SettingsManager _settings;
    private readonly IPermissionsPostMapStrategy _permissionMapper;
    private readonly IPrincipal _user;
    private readonly IPermissionsService _permissionsService;
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly ILogger _logger = Log.ForContext<GetCustomBarcodesPageRequestHandler>();

    /// <summary>
    /// Created once and shared; it uses the same profile as the create and update handlers.
    /// </summary>
    private static readonly IMapper Mapper = getMapper();

    public GetCustomBarcodesPageRequestHandler(SettingsManager settings, IPermissionsPostMapStrategy permissionMapper, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
    {
        _settings = settings;
        _permissionMapper = permissionMapper;
        _user = user;
        _permissionsService = permissionsService;
        _adminPermissionService = adminPermissionService;
    }

    public async Task<CustomBarcodesPage> Handle(GetCustomBarcodesPageRequest request, CancellationToken cancellationToken)
    {
        Guard(request.Id);

        var page = getPage(request);

        var model = Mapper.Map<CustomBarcodesPage>(page);

        // Runs after mapping because it works on the API model, not on the stored CBGPage.
        await _permissionMapper.RehydratePagePermissions(model);

        return model;
    }

    private static IMapper getMapper()
    {
        return new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<AdministrationCustomBarcodesPageProfile>();
        }).CreateMapper();
    }

    private void Guard(string pageId)
    {
        // Viewing a page here requires the edit operation on the page's owner resource, not a read
        // operation.
        var editAccess = _permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit");
        if (!editAccess)
        {
            throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
        }
    }

    private CBGPage getPage(GetCustomBarcodesPageRequest request)
    {
        // Only CBGPage entries are searched, so an id that belongs to another page type also gives
        // 404.
        var page = _settings.Cached.AppPages.OfType<CBGPage>().FirstOrDefault(p => p.Id == request.Id);

        if (page is null) throw new HttpResponseException(HttpStatusCode.NotFound, $"page {request.Id} could not be found");

        return page;
    }
}
