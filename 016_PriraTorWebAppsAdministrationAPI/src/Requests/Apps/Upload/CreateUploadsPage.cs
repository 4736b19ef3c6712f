/*
 * Creates a new upload page. The request's UploadsPage is rejected if any page already uses its
 * id. Otherwise it is mapped to an FUAPage and its fields are converted by the field strategy. The
 * page is enabled only if the license still allows more enabled pages of its type. It is then
 * appended to the cached settings, which are saved with a server reload.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Uploads;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.License;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Upload
{
    internal static class CreateUploadsPage
    {
        public class Request : MediatR.IRequest
        {
            public UploadsPage Page { get; }

            public Request(UploadsPage page)
            {
                Page = page;
            }
        }

        public class Handler : MediatR.IRequestHandler<Request>
        {
            private readonly SettingsManager _settingsManager;
            private readonly ILogger _logger;
            private readonly IFieldPostMapStrategy _fieldStrategy;
            
            private readonly ILicenseService _licenseService;
            private readonly IPageService _pageService;
            
            /// <summary>
            /// One AutoMapper instance built from AdministrationUploadsPageProfile, shared across
            /// all handler instances.
            /// </summary>
            private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<AdministrationUploadsPageProfile>();
            }).CreateMapper();

            public Handler(IPageService pageService,
                SettingsManager settingsManager, IFieldPostMapStrategy fieldStrategy, ILicenseService licenseService)
            {
                _pageService = pageService;
                _settingsManager = settingsManager;
                _fieldStrategy = fieldStrategy;
                _licenseService = licenseService;
                // Log entries from this handler carry the CreateIndexingPageHandler type as their
                // source context.
                _logger = Log.ForContext<Indexing.Request.Handlers.CreateIndexingPageHandler>();
            }

            public async Task Handle(Request request, CancellationToken cancellationToken)
            {
                // The duplicate check runs before anything is built, so a clash leaves the
                // settings untouched.
                await guardExisting(request);
                var page = await createPage(request);
                // The page type name is passed as a string to the license service. If enabled
                // pages of that type are already over the module limit, the new page is still
                // stored but with Enabled set to false.
                bool isOverLimit = _licenseService.EnabledPagesOverModuleLimit((page).PageType.ToString());
                page.Enabled = !isOverLimit;
                // The page must be added to the cached AppPages list before Save, because Save
                // persists that cached state.
                _settingsManager.Cached.AppPages.Add(page);
                await _settingsManager.Save(needsServerReload: true);
            }

            private async Task<FUAPage> createPage(Request request)
            {
                var model = request.Page;
                var page = Mapper.Map<FUAPage>(model);
                // Scalar properties come from the mapper. The field collection is converted
                // separately into page.Fields by the strategy.
                await _fieldStrategy.FromModel(model.Fields, page.Fields);
                return page;
            }

            private Task guardExisting(Request request)
            {
                _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
                
                // Any page of any type with an exactly equal id blocks creation. Example: an
                // existing indexing page "docs" stops a new upload page "docs".
                if (_pageService.GetPages().Where(p => p.Id == request.Page.Id).Select(p => p).Any())
                {
                    _logger.Warning("Found existing page with id: {id}", request.Page.Id);
                    throw new InvalidOperationException($"Page with id: {request.Page.Id} already found");
                }

                return Task.CompletedTask;
            }
        }
    }
}
