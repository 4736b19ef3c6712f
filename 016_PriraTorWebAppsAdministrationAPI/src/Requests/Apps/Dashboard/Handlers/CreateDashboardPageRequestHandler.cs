/*
 * Creates a dashboard page from an incoming model and adds it to the cached settings. Handle first
 * asks the page service whether any page already uses the id and returns an error result if one
 * does. Otherwise it maps the model to a DPDPage, disables the page when the license limit for its
 * page type is exceeded, and copies the fields through the field strategy. It then appends the
 * page to the cached app pages and saves the settings. The duplicate check reads the page service,
 * while the insert writes the settings cache.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Dashboard;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Domain;
using PriraTor.WebApps.License;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Dashboard.Handlers;

internal class CreateDashboardPageRequestHandler : IRequestHandler<CreateDashboardPageRequest, DomainOperationResult>
{
    private readonly SettingsManager _settingsManager;
    private readonly ILogger _logger = Log.ForContext<CreateDashboardPageRequestHandler>();
    private readonly IFieldPostMapStrategy _fieldStrategy;
    private readonly ILicenseService _licenseService;
    private readonly IPageService _pageService;

    /// <summary>
    /// Built once per type from the dashboard page profile and shared by every handler instance, so
    /// the profile is configured only at type initialization.
    /// </summary>
    private static readonly IMapper Mapper = new MapperConfiguration(cfg => { cfg.AddProfile<AdministrationDashboardPageProfile>(); }).CreateMapper();
    
    public CreateDashboardPageRequestHandler(SettingsManager settingsManager, IFieldPostMapStrategy fieldStrategy, ILicenseService licenseService, IPageService pageService)
    {
        _settingsManager = settingsManager;
        _fieldStrategy = fieldStrategy;
        _licenseService = licenseService;
        _pageService = pageService;
    }

    public async Task<DomainOperationResult> Handle(CreateDashboardPageRequest request, CancellationToken cancellationToken)
    {
        // A duplicate id gives validate's error result; guardExisting throws only if the pages
        // change in between.
        var validation = validate(request);

        if (validation.NotSuccessful)
        {
            // Returns the validation failure with a null page value, so nothing is mapped, added
            // or saved.
            return validation.WithValue<DashboardPage>(null);
        }
        await guardExisting(request);

        var page = await createPage(request);

        // The page is added to the in-memory cache before Save(true) runs, so if Save throws, the
        // page stays in the cached list.
        _settingsManager.Cached.AppPages.Add(page);
        await _settingsManager.Save(true);

        return DomainOperationResult.Success();
    }

    private async Task<DPDPage> createPage(CreateDashboardPageRequest request)
    {
        var model = request.Page;
        var page = Mapper.Map<DPDPage>(model);
        
        // A page over the license limit for its type is still created, but with Enabled false;
        // otherwise it starts enabled.
        var isOverLicenseLimit = _licenseService.EnabledPagesOverModuleLimit(page.PageType.ToString());
        page.Enabled = !isOverLicenseLimit;
        
        // Fields are filled by the field strategy after AutoMapper has run, writing into the
        // mapped page's own field collection.
        await _fieldStrategy.FromModel(model.Fields, page.Fields);

        return page;
    }

    private DomainOperationResult validate(CreateDashboardPageRequest request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
        // Ids match by exact, case-sensitive string equality, and the first match is enough to
        // reject the request.
        if (_pageService.GetPages().FirstOrDefault(p => p.Id == request.Page.Id) != null)
        {
            _logger.Warning("Found existing page with id: {id}", request.Page.Id);
            return DomainOperationResult.Error($"Page with id: {request.Page.Id} already exists");
        }
        return DomainOperationResult.Success();
    }
    
    private Task guardExisting(CreateDashboardPageRequest request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
        if (!_pageService.GetPages().Where(p => p.Id == request.Page.Id).Any())
        {
            return Task.CompletedTask;
        }
        _logger.Warning("Found existing page with id: {id}", request.Page.Id);
        throw new InvalidOperationException($"Page with id: {request.Page.Id} already found");
    }
}
