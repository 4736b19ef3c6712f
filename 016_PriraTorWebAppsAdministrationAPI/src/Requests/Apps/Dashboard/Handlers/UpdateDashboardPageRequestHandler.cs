/*
 * Applies an edited dashboard page model to an existing stored page, possibly under a new id.
 * Handle checks the edit permission on the current id, then rejects a new id that another page
 * already uses. It then maps the model and its fields onto the cached DPDPage, passes the page to
 * the page service together with the old id, and saves the settings. The request's Id names the
 * page being edited, while Page.Id is the id the page carries afterwards.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Serilog;
using System.Security.Principal;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard.Handlers;

internal class UpdateDashboardPageRequestHandler : IRequestHandler<UpdateDashboardPageRequest>
{
    private readonly SettingsManager _settingsManager;
    private readonly ILogger _logger = Log.ForContext<UpdateDashboardPageRequestHandler>();

    private readonly IFieldPostMapStrategy _fieldStrategy;
    private readonly IPageService _pageService;
    
    private readonly IPrincipal _user;
    private readonly IPermissionsService _permissionsService;
    private readonly IAdminPermissionService _adminPermissionService;

    /// <summary>
    /// Static mapper with the same dashboard page profile as the create and get handlers, built
    /// once per type.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<AdministrationDashboardPageProfile>();
    }).CreateMapper();
    
    public UpdateDashboardPageRequestHandler(SettingsManager settingsManager, IFieldPostMapStrategy fieldStrategy, IPageService pageService, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
    {
        _settingsManager = settingsManager;
        _fieldStrategy = fieldStrategy;
        _pageService = pageService;
        _user = user;
        _permissionsService = permissionsService;
        _adminPermissionService = adminPermissionService;
    }

    public async Task Handle(UpdateDashboardPageRequest request, CancellationToken cancellationToken)
    {
        // Permission is checked against the current id before the rename check, so an unauthorized
        // caller gets 401 rather than an id conflict.
        Guard(request.Id);
        await guardExisting(request);
        
        var page = getPage(request.Id);
        // updatePage changes the page found in the cache in place; no copy is taken before
        // mapping.
        await updatePage(getPage(request.Id), request.Page);
        
        // The old id is passed alongside the page because, after mapping, the page's own Id may
        // already hold the new value.
        _pageService.UpdatePage(page, request.Id);
        await _settingsManager.Save(true);
    }
    
    private void Guard(string pageId)
    {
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

    private async Task updatePage(DPDPage page, DashboardPage model)
    {
        // Maps onto the existing instance instead of creating a new one, so the object already
        // held in the cache is the one that changes.
        Mapper.Map(model, page);
        // The result of FromModel is awaited, so fields are updated before Save runs.
        await _fieldStrategy.FromModel(model.Fields, page.Fields);
    }

    private DPDPage getPage(string existingId)
    {
        // Yields null when no DPDPage has this id.
        return _settingsManager.Cached.AppPages
            .OfType<DPDPage>()
            .FirstOrDefault(p => p.Id == existingId)!;
    }
    
    private Task guardExisting(UpdateDashboardPageRequest request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);

        // Keeping the same id needs no lookup; for example, Id "a" with Page.Id "a" passes at
        // once, while a rename from "a" to "b" is rejected if "b" already exists.
        if (request.Page.Id == request.Id)
        {
            return Task.CompletedTask;
        }
        
        // Uses exact string comparison against the page service's list, not the settings cache.
        if (!_pageService.GetPages().Where(p => p.Id == request.Page.Id).Any())
        {
            return Task.CompletedTask;
        }

        _logger.Warning("Found existing page with id: {id}", request.Page.Id);
        throw new InvalidOperationException($"Page with id: {request.Page.Id} already found");
    }
}
