/*
 * Updates an existing upload page in place and persists the change. Handle authorizes an edit on
 * the current id. It rejects a change of id onto an id that another page already uses. It then
 * finds the FUAPage in the cached settings, copies the incoming model onto that same object and
 * passes it with the old id to the page service. Finally it saves the settings with a server
 * reload.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Uploads;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Upload
{
    internal static class UpdateUploadsPage
    {
        public class Request : MediatR.IRequest
        {
            /// <summary>
            /// Id is the page's current id. Page.Id is the id the page should have after the
            /// update, and the two may differ.
            /// </summary>
            public string Id { get; }
            public UploadsPage Page { get; }

            public Request(string id, UploadsPage page)
            {
                Id = id;
                Page = page;
            }
        }

        public class Handler : MediatR.IRequestHandler<Request>
        {
            private readonly ILogger _logger = Log.ForContext<Handler>();
            private readonly SettingsManager _settingsManager;
            private readonly IFieldPostMapStrategy _fieldStrategy;
            private readonly IPageService _pageService;
            private readonly IPermissionsService _permissionsService;
            private readonly IPrincipal _user;
            private readonly IAdminPermissionService _adminPermissionService;

            private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<AdministrationUploadsPageProfile>();
            }).CreateMapper();

            public Handler(
                SettingsManager settingsManager,
                IFieldPostMapStrategy fieldStrategy,
                IPageService pageService,
                IPermissionsService permissionsService,
                IPrincipal user,
                IAdminPermissionService adminPermissionService
            )
            {
                _settingsManager = settingsManager;
                _fieldStrategy = fieldStrategy;
                _pageService = pageService;
                _permissionsService = permissionsService;
                _user = user;
                _adminPermissionService = adminPermissionService;
            }

            public async Task Handle(Request request, CancellationToken cancellationToken)
            {
                // Authorization is checked against the current id, not the requested new one.
                Guard(request.Id);
                await guardExisting(request);

                // getPage searches the cached list, and both calls happen before any mutation.
                // They return the same cached instance, so the object updated on the next line is
                // the one passed to UpdatePage.
                var page = getPage(request.Id);

                await updatePage(getPage(request.Id), request.Page);
                
                // The page service receives the mutated page, whose Id may now be the new value,
                // together with the original id.
                _pageService.UpdatePage(page, request.Id);
                await _settingsManager.Save(needsServerReload: true);

        
            }

            private Task updatePage(FUAPage page, UploadsPage model)
            {
                // Map with an existing destination overwrites the cached FUAPage's properties in
                // place rather than creating a new object.
                Mapper.Map(model, page);
                // Converts the model's fields into the page's existing field collection.
                _fieldStrategy.FromModel(model.Fields, page.Fields);
            
                return Task.CompletedTask;
            }

            private FUAPage getPage(string existingId)
            {
                // Only FUAPage entries in the cached AppPages list are considered. The result is
                // null when none has this id.
                var page = _settingsManager.Cached.AppPages.OfType<FUAPage>().FirstOrDefault(p => p.Id == existingId);
                return page;
            }

            private void Guard(string pageId)
            {
                // The same page-edit operation check as in the indexing query: the principal must
                // be allowed to edit the owner resource for this id.
                if (!_permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit"))
                {
                    throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
                }
            }

            private Task guardExisting(Request request)
            {
                _logger.Debug("Checking for existing page id: {id}", request.Page.Id);

                // Keeping the same id skips the search, because the page itself would otherwise be
                // found. Example: Id "uploads" with Page.Id "uploads" passes, while Page.Id "docs"
                // throws if any page "docs" exists.
                if (request.Page.Id == request.Id)
                {
                    return Task.CompletedTask;
                }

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
