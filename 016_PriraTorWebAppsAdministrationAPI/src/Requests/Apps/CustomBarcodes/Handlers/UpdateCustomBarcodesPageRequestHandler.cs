/*
 * Handles the update command for a custom barcodes page named by its current id. It checks edit
 * permission on that id and refuses a rename onto an id that another page already uses. It then
 * copies the incoming model onto the cached CBGPage in place, hands that instance to the page
 * service under the old id and saves the settings. The checks come first, so a refused request
 * leaves the cache untouched.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.CustomBarcodes;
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

internal class UpdateCustomBarcodesPageRequestHandler : IRequestHandler<UpdateCustomBarcodesPageRequest>
{
    private readonly IPageService _pageService;
    private readonly SettingsManager _settingsManager;
    private readonly IPrincipal _user;
    private readonly IPermissionsService _permissionsService;
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly ILogger _logger = Log.ForContext<UpdateCustomBarcodesPageRequestHandler>();

    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<AdministrationCustomBarcodesPageProfile>();
    }).CreateMapper();

    public UpdateCustomBarcodesPageRequestHandler(SettingsManager settingsManager, IPageService pageService, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
    {
        _settingsManager = settingsManager;
        _pageService = pageService;
        _user = user;
        _permissionsService = permissionsService;
        _adminPermissionService = adminPermissionService;
    }

    public async Task Handle(UpdateCustomBarcodesPageRequest request, CancellationToken cancellationToken)
    {
        Guard(request.Id);

        await guardExisting(request);

        var page = getPage(request.Id);

        // Both lookups search the unchanged cached list for the same id before any mapping, so
        // they return the same instance that is held in page.
        await updatePage(getPage(request.Id), request.Page);

        // The request's original id is passed because the model's id can differ from it when the
        // page is renamed.
        _pageService.UpdatePage(page, request.Id);

        await _settingsManager.Save(true);
    }

    private void Guard(string pageId)
    {
        var editAccess = _permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit");

        if (!editAccess)
        {
            throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
        }
    }

    private Task updatePage(CBGPage page, CustomBarcodesPage model)
    {
        // Maps onto the existing object rather than creating a new one, so the cached settings see
        // the changes directly.
        Mapper.Map(model, page);

        return Task.CompletedTask;
    }

    private CBGPage getPage(string existingId)
    {
        // Returns null when no CBGPage has this id.
        return _settingsManager.Cached.AppPages.OfType<Infrastructure.Models.Pages.CustomBarcode.CBGPage>().FirstOrDefault(p => p.Id == existingId);
    }

    private Task guardExisting(UpdateCustomBarcodesPageRequest request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);

        // Keeping the same id is no conflict: request.Id "a" with Page.Id "a" passes, while
        // Page.Id "b" throws if a page "b" exists.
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
