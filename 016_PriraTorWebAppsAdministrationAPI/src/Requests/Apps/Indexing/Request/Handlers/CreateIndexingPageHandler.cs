/*
 * Creates a new indexing page from a request and returns its id. It first rejects an id already
 * used by any page, then builds a page with fresh action identifiers and sets its enabled flag
 * from the license limit. Next it copies the request model onto the page and stores it through the
 * page service. Last, it ensures the page's queues exist and clears the indexing permission cache.
 * The static mapper is built once from the indexing page and field profiles and is shared by all
 * handler instances.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.License;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers;

internal class CreateIndexingPageHandler : IRequestHandler<CreateIndexingPageRequest, string>
{
    private readonly IFieldPostMapStrategy _fieldStrategy;
    private readonly ILicenseService _licenseService;
    private readonly ILogger _logger = Log.ForContext<CreateIndexingPageHandler>();
    private readonly IPageService _pageService;
    private readonly IQueueCreator _queueCreator;
    private readonly IIndexingPermissionCache _indexingPermissionCache;
    /// <summary>
    /// Initialized once when the type is first used, then shared by every handler instance.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    public CreateIndexingPageHandler(IPageService pageService, IFieldPostMapStrategy fieldStrategy, IQueueCreator queueCreator, ILicenseService licenseService, IIndexingPermissionCache indexingPermissionCache)
    {
        _pageService = pageService;
        _fieldStrategy = fieldStrategy;
        _queueCreator = queueCreator;
        _licenseService = licenseService;
        _indexingPermissionCache = indexingPermissionCache;
    }

    public async Task<string> Handle(CreateIndexingPageRequest request, CancellationToken cancellationToken)
    {
        // Throws InvalidOperationException before anything is built or stored, so a duplicate
        // request creates nothing.
        await guardExisting(request);

        // Each action identifier gets a new Guid, so a created page never reuses another page's
        // identifiers.
        var page = new RIAPage
        {
            DeleteId = Guid.NewGuid(),
            DownloadId = Guid.NewGuid(),
            ExceptionId = Guid.NewGuid(),
            RouteId = Guid.NewGuid(),
            SaveId = Guid.NewGuid(),
            SubmitId = Guid.NewGuid()
        };

        // When enabled pages of this type are over the module limit, the page is still created,
        // but disabled rather than refused.
        var isOverLimit = _licenseService.EnabledPagesOverModuleLimit(page.PageType.ToString());
        page.Enabled = !isOverLimit;

        // The profile mapping and the field strategy both write into this page object before it is
        // handed to CreatePage.
        await updatePage(page, request.Page);

        _pageService.CreatePage(page);

        await _queueCreator.EnsureQueuesCreatedForPage(page.Id, cancellationToken);

        await _indexingPermissionCache.ClearPermissions();

        return page.Id;
    }

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile(new AdministrationIndexingPageProfile());
            cfg.AddProfile(new FieldModelProfile());
        });

        var mapper = config.CreateMapper();
        return mapper;
    }

    private Task updatePage(RIAPage page, IndexingPage model)
    {
        Mapper.Map(model, page);

        // Fields go through the field strategy rather than the mapper; it fills page.Fields from
        // model.Fields.
        _fieldStrategy.FromModel(model.Fields, page.Fields);

        return Task.CompletedTask;
    }

    private Task guardExisting(CreateIndexingPageRequest request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);

        // Scans every page from the page service, whatever its type, so an id must be unique
        // across all page kinds, not only indexing pages.
        var existingPages = _pageService.GetPages().Where(p => p.Id == request.Page.Id);

        if (!existingPages.Any())
        {
            return Task.CompletedTask;
        }

        _logger.Warning("Found existing page with id: {id}", request.Page.Id);

        throw new InvalidOperationException("Page with id: " + request.Page.Id + " already found");
    }
}
