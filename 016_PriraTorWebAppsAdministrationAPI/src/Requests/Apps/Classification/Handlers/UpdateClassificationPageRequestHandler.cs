/*
 * Applies an edited classification page model to the cached DCAPage with the same id. Handle
 * checks edit permission and rejects a changed id that another page already uses. When the set of
 * classification ids changes, it resets the page's training status. It then maps the model onto
 * the existing page, passes that page to IPageService.UpdatePage under the old id, and saves the
 * settings. The model's Id may differ from the request Id, but only when no page already has the
 * new id.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.App.Classification;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Classification.Handlers
{
    // ReSharper disable once UnusedType.Global
    internal class UpdateClassificationPageRequestHandler : IRequestHandler<UpdateClassificationPageRequest>
    {
        private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<AdministrationClassificationPageProfile>();
        }).CreateMapper();

        private readonly IPageService _pageService;
        private readonly SettingsManager _settingsManager;
        private readonly ClassificationService _classificationService;
        private readonly IPrincipal _user;
        private readonly IPermissionsService _permissionsService;
        private readonly IAdminPermissionService _adminPermissionService;

        
        private readonly ILogger _logger = Log.ForContext<UpdateClassificationPageRequestHandler>();

        public UpdateClassificationPageRequestHandler(
            SettingsManager settingsManager, 
            IPageService pageService, 
            ClassificationService classificationService, 
            IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
        {
            _settingsManager = settingsManager;
            _pageService = pageService;
            _classificationService = classificationService;
            _user = user;
            _permissionsService = permissionsService;
            _adminPermissionService = adminPermissionService;
        }
        
        public async Task Handle(UpdateClassificationPageRequest request, CancellationToken cancellationToken)
        {
            Guard(request.Id);
            
            await guardExisting(request);
            #region Resetting training state

            // Looked up by the old request.Id, not the model's Id, because the model may carry a
            // new id.
            var existingPage = getPage(request.Id);

            // Must run before updatePage: afterwards the cached page already holds the new
            // classifications, and the comparison would find no change.
            await checkCategoryCount(existingPage, request.Page);

            #endregion

            // Looks the page up again by the old id; Mapper.Map(model, page) writes the model's
            // values into that cached object instead of creating a new one.
            await updatePage(getPage(request.Id), request.Page);
            // The old id is passed because the page's own Id may now be the new one.
            _pageService.UpdatePage(existingPage, request.Id);
            await _settingsManager.Save(true);
        }

        private void Guard(string pageId)
        {
            var authorized = _permissionsService.Authorize(_user, 
                AppPageOwnerResource.ForPage(pageId),
                "http://webapps.prirator.com/authorization/operations/page#edit");
            if (!authorized)
            {
                throw new HttpResponseException(HttpStatusCode.Unauthorized,
                    "Unable to edit this page");
            }
        }
        
        private async Task checkCategoryCount(DCAPage existingPage, Models.Apps.Classification.ClassificationPage model)
        {
            // Only classification ids are compared, so edits to other fields of a classification
            // never reset training.
            var currentCategories = existingPage.Classifications.Select(a => a.Id).ToList();
            var newCategories = model.Classifications.Select(a => a.Id).ToList();
            
            
            // Compares the two id lists both ways as sets, so order and repeats don't matter: old
            // [a,b] against new [b,a] keeps training, while [a,b] against [a,b,c] or against [a]
            // resets it.
            if (!newCategories.All(y => currentCategories.Contains(y)) ||
                !currentCategories.All(x => newCategories.Contains(x)))
            {
                await _classificationService.ResetTrainingStatus(model.Id);
            }
        }

        private Task updatePage(DCAPage page, Models.Apps.Classification.ClassificationPage model)
        {
            Mapper.Map(model, page);
            return Task.CompletedTask;
        }

        private DCAPage getPage(string existingId)
        {
            // Returns null when no DCAPage has this id.
            var page = _settingsManager.Cached.AppPages.OfType<DCAPage>()
                .FirstOrDefault(p => p.Id == existingId);
            return page;
        }

        private Task guardExisting(UpdateClassificationPageRequest request)
        {
            _logger.Debug("Checking for existing page id: {id}", request.Page.Id);
            // An unchanged id needs no check; otherwise the page itself would match and every
            // update would be rejected.
            if (request.Page.Id == request.Id)
            {
                // No change
                return Task.CompletedTask;
            }
            
            // Searches all pages from IPageService for the new id, not only classification pages.
            var exist = _pageService.GetPages().Where(p => p.Id == request.Page.Id).Any();
            // OK
            if (exist is false)
                return Task.CompletedTask;
            
            // Not OK
            _logger.Warning("Found existing page with id: {id}", request.Page.Id);
            throw new InvalidOperationException("Page with id: " + request.Page.Id + " already found");
        }

    }
}
