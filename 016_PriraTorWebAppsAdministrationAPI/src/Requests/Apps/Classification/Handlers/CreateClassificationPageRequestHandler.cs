/*
 * Creates a classification page. Handle first checks the page id against every page from
 * IPageService and returns an error result on a match. It then repeats the check, this time
 * throwing, and maps the incoming model to a DCAPage with a shared AutoMapper mapper. The license
 * decides whether the new page starts enabled, and the page is added to the cached settings pages
 * before the settings are saved. The page is only added and saved once both id checks pass.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Domain;
using PriraTor.WebApps.License;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Classification.Handlers
{
    internal class CreateClassificationPageRequestHandler : IRequestHandler<CreateClassificationPageRequest, DomainOperationResult>
    {
        /// <summary>
        /// Built once per type from AdministrationClassificationPageProfile and shared by every
        /// handler instance; the Get and Update handlers each build their own from the same
        /// profile.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<AdministrationClassificationPageProfile>();
        }).CreateMapper();

        private readonly SettingsManager _settingsManager;
        private readonly ILicenseService _licenseService;
        private readonly IPageService _pageService;

        
        private readonly ILogger _logger = Log.ForContext<CreateClassificationPageRequestHandler>();

        public CreateClassificationPageRequestHandler(SettingsManager settingsManager, 
            ILicenseService licenseService,
            IPageService pageService)
        {
            _settingsManager = settingsManager;
            _licenseService = licenseService;
            _pageService = pageService;
        }

        public async Task<DomainOperationResult> Handle(CreateClassificationPageRequest request, CancellationToken cancellationToken)
        {
            // A duplicate id gives validate's error result; guardExisting throws only if the pages
            // change in between.
            var result = validate(request);
            if (result.NotSuccessful)
            {
                // Returning here means nothing is mapped, added or saved for a duplicate id.
                return result.WithValue<Models.Apps.Classification.ClassificationPage>(null);
            }
            await guardExisting(request);

            var page = await createPage(request);
            // The new page goes into the cached AppPages list first, and only then is Save called.
            _settingsManager.Cached.AppPages.Add(page);
            await _settingsManager.Save(true);

            return DomainOperationResult.Success();
        }

        private async Task<DCAPage> createPage(CreateClassificationPageRequest request)
        {
            var modelPage = request.Page;
            var page = Mapper.Map<DCAPage>(modelPage);
            // Uses the mapped page's PageType name, so mapping must come first; when enabled pages
            // of that type are over the module limit, the page is still created but disabled.
            var exceedsLimit = _licenseService.EnabledPagesOverModuleLimit(page.PageType.ToString());
            page.Enabled = !exceedsLimit;
            return page;
        }

        private DomainOperationResult validate(CreateClassificationPageRequest request)
        {
            _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
            // A page with the same Id gives an error result rather than an exception, whatever its
            // type.
            var exist = _pageService.GetPages().FirstOrDefault(p => p.Id == request.Page.Id);
            if (exist != null)
            {
                _logger.Warning("Found existing page with id: {id}", request.Page.Id);
                return DomainOperationResult.Error("Page with id: " + request.Page.Id + " already exists");
            }

            return DomainOperationResult.Success();
        }

        private Task guardExisting(CreateClassificationPageRequest request)
        {
            _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
            // The same lookup as validate, but a match throws InvalidOperationException; a
            // completed task is returned so Handle can await it.
            var exist = _pageService.GetPages().Where(p => p.Id == request.Page.Id).Any();
            if (exist is false)
                return Task.CompletedTask;
            _logger.Warning("Found existing page with id: {id}", request.Page.Id);
            throw new InvalidOperationException("Page with id: " + request.Page.Id + " already found");

        }
    }
}
