/*
 * Adds a monitoring page to the cached settings and saves them. It refuses an id already used by
 * any page, then maps the request model onto a new MTF page. The page is disabled when the license
 * limit for its type is reached, and the monitor path helper runs against the allowed paths. The
 * page is then appended to the cached page list, and it reaches the settings store only through
 * Save(true) after it has been added.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.License;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring.Handlers;

public class CreateMonitorPageHandler : IRequestHandler<CreateMonitorPage>
{
    private static readonly IMapper Mapper = createMapper();
    private readonly ILicenseService _licenseService;
    private readonly SettingsManager _manager;
    private readonly IPageService _pageService;
    private readonly ILogger _logger = Log.ForContext<CreateMonitorPageHandler>();

    public CreateMonitorPageHandler(IPageService pageService, SettingsManager manager, ILicenseService licenseService)
    {
        _pageService = pageService;
        _manager = manager;
        _licenseService = licenseService;
    }

    public async Task Handle(CreateMonitorPage request, CancellationToken cancellationToken)
    {
        await guardExisting(request);
        
        addPage(request);

        await _manager.Save(true);
    }

    private static IMapper createMapper() =>
        new MapperConfiguration(expression =>
        {
            expression.AddProfile<AdministrationMonitorPageProfile>();
        }).CreateMapper();

    private void addPage(CreateMonitorPage request)
    {
        var page = new MTFPage();
        
        // Mapping comes first because the license check below reads PageType from the mapped page.
        Mapper.Map(request.Page, page);

        var isOverLimit = _licenseService.EnabledPagesOverModuleLimit(page.PageType.ToString());
        page.Enabled = !isOverLimit;

        // Runs against the cached allowed paths before the page joins the cached list, so an
        // exception here leaves the list unchanged.
        MonitorPageHelpers.HasValidMonitorPaths(request.Page.Observee, _manager.Cached.MTFAllowedPaths);

        // The page is added to the cached list itself, which is what Save(true) writes afterwards.
        _manager.Cached.AppPages.Add(page);
    }

    private Task guardExisting(CreateMonitorPage request)
    {
        _logger.Debug("Checking for existing page id: {id}", request.Page.Id);

        // Same check as for other page kinds: the id is rejected if any page already has it.
        var existingPages = _pageService.GetPages().Where(p => p.Id == request.Page.Id);

        if (!existingPages.Any())
        {
            return Task.CompletedTask;
        }

        _logger.Warning("Found existing page with id: {id}", request.Page.Id);

        throw new System.InvalidOperationException("Page with id: " + request.Page.Id + " already found");
    }
}
