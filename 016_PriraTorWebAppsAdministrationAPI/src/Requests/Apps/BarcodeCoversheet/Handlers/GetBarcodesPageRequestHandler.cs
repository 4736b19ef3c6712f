/*
 * Returns one barcode coversheet page as an API model to callers allowed to edit it. Handle checks
 * edit authorization for the current principal on the page id and looks the page up in the cached
 * settings. It then maps the page to BarcodesPage, fills the model's fields through the field
 * strategy and restores its permissions through the permissions mapper. Authorization runs before
 * the lookup, so an unauthorized caller gets 401 even for an id that does not exist.
 */
using System.Net;
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.BarcodeCoversheet.Handlers;

internal class GetBarcodesPageRequestHandler :
    IRequestHandler<GetBarcodesPageRequest, BarcodesPage>
{
    private static readonly IMapper Mapper = getMapper();

    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IFieldPostMapStrategy _fieldStrategy;
    private readonly ILogger<GetBarcodesPageRequestHandler> _logger;
    private readonly IPermissionsPostMapStrategy _permissionMapper;
    private readonly SettingsManager _settings;
    private readonly IPermissionsService _permissionsService;
    private readonly IPrincipal _user;

    public GetBarcodesPageRequestHandler(SettingsManager settings, IFieldPostMapStrategy fieldStrategy,
        ILogger<GetBarcodesPageRequestHandler> logger, IPermissionsPostMapStrategy permissionMapper, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
    {
        _settings = settings;
        _fieldStrategy = fieldStrategy;
        _logger = logger;
        _permissionMapper = permissionMapper;
        _user = user;
        _permissionsService = permissionsService;
        _adminPermissionService = adminPermissionService;
    }

    public async Task<BarcodesPage> Handle(GetBarcodesPageRequest request, CancellationToken cancellationToken)
    {
        Guard(request.Id);

        var page = getPage(request);
        var model = Mapper.Map<BarcodesPage>(page);
        // Fields and permissions are completed after the AutoMapper pass: first by the field
        // strategy from page.Fields, then by the permissions mapper on the model itself.
        await _fieldStrategy.ToModel(page.Fields, model.Fields);
        await _permissionMapper.RehydratePagePermissions(model);

        return model;
    }

    private static IMapper getMapper()
    {
        return new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<AdministrationBarcodePageProfile>();
        }).CreateMapper();
    }

    /// <summary>
    /// Asks the permissions service whether the injected principal may perform the page edit
    /// operation on the owner resource for this page id; a false answer becomes an HTTP 401.
    /// </summary>
    private void Guard(string pageId)
    {
        var canEdit = _permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), PriraTorAuthorizationOperations.Page.Edit);
        if (!canEdit)
        {
            throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
        }
    }

    private BCGPage getPage(GetBarcodesPageRequest request)
    {
        // OfType keeps only barcode pages, so a page of another type with this id still yields
        // 404; if ids repeat, the first match wins.
        var page = _settings.Cached.AppPages.OfType<BCGPage>().FirstOrDefault(p => p.Id == request.Id);
        if (page == null)
        {
            throw new HttpResponseException(HttpStatusCode.NotFound, $"page {request.Id} could not be found");
        }

        return page;
    }
}
