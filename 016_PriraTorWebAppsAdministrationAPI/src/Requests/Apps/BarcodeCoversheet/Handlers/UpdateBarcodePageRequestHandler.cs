/*
 * Applies an edited barcode coversheet model to the existing cached page and saves the settings.
 * Handle checks edit rights on the current id. If the model carries a different id, Handle rejects
 * that id when any page already uses it. It then maps the model onto the cached BCGPage in place,
 * copies fields through the field strategy, passes the page and its current id to the page service
 * and saves. request.Id is the id the page is stored under now; request.Page.Id is the id it
 * should have afterwards.
 */
using System.Net;
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using MediatR;
using Serilog;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using Page = PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet.BarcodesPage;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.BarcodeCoversheet.Handlers;

internal class UpdateBarcodePageRequestHandler : IRequestHandler<UpdateBarcodePageRequest>
{
    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<AdministrationBarcodePageProfile>();
    }).CreateMapper();

    private readonly IAdminPermissionService _adminPermissionService;
    private readonly IFieldPostMapStrategy _fieldStrategy;
    private readonly IPageService _pageService;
    private readonly SettingsManager _settingsManager;
    private readonly IPermissionsService _permissionsService;
    private readonly IPrincipal _user;
    private readonly ILogger _logger = Log.ForContext<UpdateBarcodePageRequestHandler>();

    public UpdateBarcodePageRequestHandler(SettingsManager settingsManager, IFieldPostMapStrategy fieldStrategy,
        IPageService pageService, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
    {
        _settingsManager = settingsManager;
        _fieldStrategy = fieldStrategy;
        _pageService = pageService;
        _user = user;
        _permissionsService = permissionsService;
        _adminPermissionService = adminPermissionService;
    }

    public async Task Handle(UpdateBarcodePageRequest request, CancellationToken cancellationToken)
    {
        // Authorization is checked against the id the page is stored under, not the incoming one.
        Guard(request.Id);
        await guardExisting(request);
        var page = getPage(request.Id);
        await updatePage(getPage(request.Id), request.Page);
        // Passes request.Id, the id the page was found under, which differs from the model's id
        // when the page is being renamed.
        _pageService.UpdatePage(page, request.Id);
        await _settingsManager.Save(true);
    }

    private void Guard(string pageId)
    {
        if (!_permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), PriraTorAuthorizationOperations.Page.Edit))
        {
            throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
        }
    }


    private Task updatePage(BCGPage page, Page model)
    {
        // Maps onto the existing instance, so the BCGPage held in the cached settings is changed
        // in place rather than replaced.
        Mapper.Map(model, page);
        _fieldStrategy.FromModel(model.Fields, page.Fields);
        return Task.CompletedTask;
    }

    private BCGPage getPage(string existingId)
    {
        // Returns null when no barcode page has this id.
        return _settingsManager.Cached.AppPages
            .OfType<BCGPage>()
            .FirstOrDefault(p => p.Id == existingId);
    }

    private Task guardExisting(UpdateBarcodePageRequest request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
        // Keeping the same id needs no lookup. For example, renaming a to b throws when a page b
        // already exists, while a to a passes this check.
        if (request.Page.Id == request.Id)
        {
            return Task.CompletedTask;
        }

        var existing = _pageService.GetPages().Where(p => p.Id == request.Page.Id);
        if (!existing.Any())
        {
            return Task.CompletedTask;
        }

        _logger.Warning("Found existing page with id: {id}", request.Page.Id);
        throw new InvalidOperationException("Page with id: " + request.Page.Id + " already found");
    }
}
