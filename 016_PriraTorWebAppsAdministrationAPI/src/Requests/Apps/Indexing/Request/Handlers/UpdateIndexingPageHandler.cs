/*
 * Handles an UpdateIndexingPage request by checking that the current user may edit the page named
 * by request.Id, refusing an id change that would collide with another page, loading the stored
 * page, copying the submitted model onto it and saving it. After the save, the legacy queue
 * helper, the indexing permission cache and the page's stored imports are cleared. All checks run
 * before the loaded page is modified.
 */
using System.Net;
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Indexing.Import;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers;

internal class UpdateIndexingPageHandler : IRequestHandler<UpdateIndexingPage>
{
    
    public UpdateIndexingPageHandler(
        IPageService pageService,
        IFieldPostMapStrategy fieldMapStrategy,
        Web.Helpers.Apps.Indexing.LegacyQueueCreationFacade legacyQueueCreationFacade,
        IIndexingPermissionCache indexingPermissionCache,
        IndexingImportService indexingimports,
        IPrincipal user,
        IPermissionsService permissionsService,
        IAdminPermissionService adminPermissionService)
    {
        _pageService = pageService;
        _fieldMapStrategy = fieldMapStrategy;
        _legacyQueueCreationFacade = legacyQueueCreationFacade;
        _indexingPermissionCache = indexingPermissionCache;
        _indexingimports = indexingimports;
        _user = user;
        _permissionsService = permissionsService;
        _adminPermissionService = adminPermissionService;
    }

    public async Task Handle(UpdateIndexingPage request, CancellationToken cancellationToken)
    {
        // Authorization runs first, so a user without edit rights gets a 401 before any page
        // lookup is done.
        Guard(request.Id);
        // The id-collision check runs before mapping, so a rejected rename never touches the
        // loaded page.
        await guardExisting(request);
        var page = await getPage(request);
        await updatePage(page, request.Page);
        // The page is saved under request.Id, its current id, while request.Page.Id may carry a
        // different id already copied onto the page by the mapping.
        _pageService.UpdatePage(page, request.Id);
        
        // The caches are cleared only after a successful save, so they are rebuilt from the
        // updated page.
        _legacyQueueCreationFacade.Clear();
        await _indexingPermissionCache.ClearPermissions();
        
        await _indexingimports.PurgePageImports(request.Id);
    }
    
    /// <summary>
    /// Built once for the type and shared by every handler instance, so the profile is configured a
    /// single time.
    /// </summary>
    static readonly IMapper Mapper = createMapper();

    static IMapper createMapper()
    {
        var config = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile(new AdministrationIndexingPageProfile());
        });

        return config.CreateMapper();
    }
    private readonly IPageService _pageService;
    private readonly IFieldPostMapStrategy _fieldMapStrategy;
    private readonly Web.Helpers.Apps.Indexing.LegacyQueueCreationFacade _legacyQueueCreationFacade;
    private readonly IIndexingPermissionCache _indexingPermissionCache;
    private readonly IndexingImportService _indexingimports;
    private readonly IPrincipal _user;
    private readonly IPermissionsService _permissionsService;
    private readonly IAdminPermissionService _adminPermissionService;
    private readonly Serilog.ILogger _logger = Log.ForContext<UpdateIndexingPageHandler>();
    
    Task updatePage(RIAPage page, IndexingPage model)
    {
        // Maps into the loaded instance rather than creating a new page, so members the profile
        // does not map keep their stored values.
        Mapper.Map<IndexingPage, RIAPage>(model, page);
        // Fields are copied by the injected strategy instead of by AutoMapper.
        _fieldMapStrategy.FromModel(model.Fields, page.Fields);
        return Task.CompletedTask;
    }
    
    void Guard(string pageId)
    {
        // The check is made against the page given by the request id, not the id in the submitted
        // body.
        if (!_permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit"))
        {
            throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
        }
    }
    
    Task<RIAPage> getPage(UpdateIndexingPage request)
    {
        _logger.Debug("Getting existing page id: {id}", request.Id);
        var candidates = _pageService.GetPages().Where(p => p.Id == request.Id);
        if (!candidates.Any())
        {
            _logger.Warning("Page id: {id} could not be found", request.Id);
            _logger.Debug("Dispatching not found response");
            throw new InvalidOperationException("Page could not be found");
        }

        IAppPage existing;
        // With two pages sharing the id, a warning is logged and the first one returned by
        // GetPages is edited.
        if (candidates.Count() > 1)
        {
            _logger.Warning("Multiple pages found. assuming first page");
            existing = candidates.First();
        }
        else
        {
            existing = candidates.First();
        }

        // A page of any other IAppPage type cannot take the indexing model, so it is rejected.
        if (existing is not RIAPage result)
        {
            _logger.Warning("Page type is not a valid Indexing page");
            throw new InvalidOperationException("Invalid existing page type");
        }

        return Task.FromResult(result);
    }
    
    Task guardExisting(UpdateIndexingPage request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
        // An unchanged id, e.g. "a" in both places, needs no lookup; a rename from "a" to "b"
        // throws only if some page already has id "b".
        if (request.Page.Id == request.Id)
        {
            return Task.CompletedTask;
        }

        var candidates = _pageService.GetPages().Where(p => p.Id == request.Page.Id);
        if (!candidates.Any())
        {
            return Task.CompletedTask;
        }

        _logger.Warning("Found existing page with id: {id}", request.Page.Id);
        throw new InvalidOperationException("Page with id: " + request.Page.Id + " already found");
    }
}
