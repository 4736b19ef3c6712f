/*
 * Creates a barcode coversheet page from an API model and stores it in the cached application
 * settings. Handle first rejects an id already used by any page. It then maps the model to a
 * BCGPage, sets the page's enabled flag from the license check and copies fields through the field
 * strategy. Finally it appends the page to the cached page list and saves.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.BarcodeCoversheet;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.License;
using MediatR;
using Serilog;
using Page = PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet.BarcodesPage;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.BarcodeCoversheet.Handlers;

internal class CreateBarcodesPageRequestHandler : IRequestHandler<CreateBarcodesPageRequest>
{
    /// <summary>
    /// Static, so the AutoMapper configuration with the barcode page profile is built once per
    /// process, not once per request.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
    {
        cfg.AddProfile<AdministrationBarcodePageProfile>();
    }).CreateMapper();

    private readonly IFieldPostMapStrategy _fieldStrategy;
    private readonly ILicenseService _licenseService;
    private readonly ILogger _logger = Log.ForContext<CreateBarcodesPageRequestHandler>();
    private readonly IPageService _pageService;
    private readonly SettingsManager _settingsManager;

    public CreateBarcodesPageRequestHandler(IPageService pageService, SettingsManager settingsManager,
        IFieldPostMapStrategy fieldStrategy, ILicenseService licenseService)
    {
        _pageService = pageService;
        _settingsManager = settingsManager;
        _fieldStrategy = fieldStrategy;
        _licenseService = licenseService;
    }

    public async Task Handle(CreateBarcodesPageRequest request, CancellationToken cancellationToken)
    {
        // The duplicate check runs before any mapping, so a clash throws before the cache is
        // touched.
        await guardExisting(request);
        var page = await createPage(request);
        _settingsManager.Cached.AppPages.Add(page);
        await _settingsManager.Save(true);
    }

    private async Task<BCGPage> createPage(CreateBarcodesPageRequest request)
    {
        var model = request.Page;
        var page = Mapper.Map<BCGPage>(model);
        // A page of this type starts disabled when the license reports its module is over the
        // enabled-page limit; for example, a true result gives Enabled = false.
        var bcgIsOverLimit = _licenseService.EnabledPagesOverModuleLimit(page.PageType.ToString());
        page.Enabled = !bcgIsOverLimit;

        // Carry over fields
        await _fieldStrategy.FromModel(model.Fields, page.Fields);

        return page;
    }

    private Task guardExisting(CreateBarcodesPageRequest request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
        // Compares against every page the page service returns, not only barcode pages, so an id
        // used by another page type also blocks creation.
        var existing = _pageService.GetPages().Where(p => p.Id == request.Page.Id);
        if (!existing.Any())
        {
            return Task.CompletedTask;
        }

        _logger.Warning("Found existing page with id: {id}", request.Page.Id);
        throw new InvalidOperationException("Page with id: " + request.Page.Id + " already found");
    }
}
