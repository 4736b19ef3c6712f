/*
 * Handles a MediatR request that adds a new forms page to the cached settings. The handler first
 * rejects a page whose id already exists. It then maps the API model to a DFAPage with AutoMapper
 * and copies the fields through the field post-map strategy. The page is enabled only if the
 * license service reports that enabled pages of its type are not over the module limit. Finally
 * the page is appended to the cached app pages and the settings are saved with an event sent.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.License;
using FluentValidation;
using MediatR;
using Serilog;
using PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using FormsPage = PriraTor.WebApps.Administration.API.Models.Apps.Forms.FormsPage;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms;

internal static class CreateFormsPage
{
    /// <summary>
    /// Carries the API forms page to create. Its Id is checked for uniqueness before anything is
    /// added.
    /// </summary>
    public class Request : IRequest
    {
        public FormsPage Page { get; }
        public Request(FormsPage page)
        {
            Page = page;
        }
    }

    public class Handler : IRequestHandler<Request>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IFieldPostMapStrategy _fieldStrategy;
        private readonly ILicenseService _licenseService;
        private readonly IPageService _pageService;
        private readonly ILogger _logger = Log.ForContext<CreateIndexingPageHandler>();

        /// <summary>
        /// A single mapper built from the forms page profile, held in a static field and shared by
        /// every handler instance.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<AdministrationFormsPageProfile>();
        }).CreateMapper();

        public Handler(
            IPageService pageService,
            SettingsManager settingsManager,
            IFieldPostMapStrategy fieldStrategy,
            ILicenseService licenseService)
        {
            _settingsManager = settingsManager;
            _pageService = pageService;
            _fieldStrategy = fieldStrategy;
            _licenseService = licenseService;
        }

        public async Task Handle(Request request, CancellationToken cancellationToken)
        {
            // This check runs before mapping, so a duplicate id throws InvalidOperationException
            // before the cache is touched.
            await guardExisting(request);
            var page = await createPage(request);

            // Can this record be created (are there enough free licenses available), if not it will be disabled
            var isOverLimit = _licenseService.EnabledPagesOverModuleLimit(page.PageType.ToString());
            // A page over the limit is still added and saved, only with Enabled set to false.
            page.Enabled = !isOverLimit;
            
            _settingsManager.Cached.AppPages.Add(page);
            
            await _settingsManager.Save(sendEvent: true);
        }

        /// <summary>
        /// Maps the model to a new DFAPage, then awaits the field strategy copying the model's
        /// fields onto page.Fields, so the fields are in place before the license check.
        /// </summary>
        private async Task<DFAPage> createPage(Request request)
        {
            var formsPage = request.Page;
            var page = Mapper.Map<FormsPage, DFAPage>(formsPage);

            await _fieldStrategy.FromModel(formsPage.Fields, page.Fields);

            return page;
        }

        /// <summary>
        /// Throws if any page returned by GetPages already has the requested id; otherwise returns
        /// a completed task. Being non-async, it throws at the call itself, and Handle surfaces
        /// that as its own faulted task.
        /// </summary>
        private Task guardExisting(Request request)
        {
            _logger.Debug("Checking for existing page id: {id}", request.Page.Id);

            // An empty page list passes the check.
            if (!_pageService.GetPages().Where(p => p.Id == request.Page.Id).Any())
            {
                return Task.CompletedTask;
            }

            _logger.Warning("Found existing page with id: {id}", request.Page.Id);
            throw new InvalidOperationException($"Page with id: {request.Page.Id} already found");
        }
    }
}
