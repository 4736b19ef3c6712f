/*
 * Handles the create command for a custom barcodes page. It rejects a page whose id is already
 * used, maps the incoming model to a CBGPage, and sets the page's enabled flag from the license
 * check. It then appends the page to the cached page list and saves the settings. The duplicate
 * check runs first, so a rejected request changes no state.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.CustomBarcodes;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.CustomBarcode;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.License;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.CustomBarcodes.Handlers;

internal class CreateCustomBarcodesPageRequestHandler : IRequestHandler<CreateCustomBarcodesPageRequest>
{
    private readonly IPageService _pageService;
    private readonly SettingsManager _settingsManager;
    private readonly ILicenseService _licenseService;
    private readonly ILogger _logger = Log.ForContext<Indexing.Request.Handlers.CreateIndexingPageHandler>();

    /// <summary>
    /// Built once and shared by all instances of this handler; the profile defines how the API
    /// model maps to CBGPage.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<AdministrationCustomBarcodesPageProfile>();
    }).CreateMapper();

    public CreateCustomBarcodesPageRequestHandler(IPageService pageService, SettingsManager settingsManager, ILicenseService licenseService)
    {
        _pageService = pageService;
        _settingsManager = settingsManager;
        _licenseService = licenseService;
    }

    public async Task Handle(CreateCustomBarcodesPageRequest request, CancellationToken cancellationToken)
    {
        await guardExisting(request);

        var page = await createPage(request);

        // The license is checked before the new page joins the cached list; when the limit is
        // exceeded the page is still stored, but disabled.
        var exceeds = _licenseService.EnabledPagesOverModuleLimit(page.PageType.ToString());

        page.Enabled = !exceeds;

        _settingsManager.Cached.AppPages.Add(page);

        await _settingsManager.Save(true);
    }

    private async Task<CBGPage> createPage(CreateCustomBarcodesPageRequest request)
    {
        var model = request.Page;

        var page = Mapper.Map<CBGPage>(model);

        return page;
    }

    private Task guardExisting(CreateCustomBarcodesPageRequest request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);

        // Any page from the page service with the same id counts as a duplicate, whatever its page
        // type.
        if (!_pageService.GetPages().Where(p => p.Id == request.Page.Id).Any())
        {
            return Task.CompletedTask;
        }

        _logger.Warning("Found existing page with id: {id}", request.Page.Id);
        throw new InvalidOperationException($"Page with id: {request.Page.Id} already found");
    }
}
