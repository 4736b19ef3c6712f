/*
 * Replaces one field of a cached fielded page with a field model sent by the client and saves the
 * page. Handle checks three things in order and throws on the first that fails. It returns 403
 * when front-end field editing is disabled in general settings, 400 when no field is supplied, and
 * 401 when the caller lacks the page edit permission. Otherwise the page's fields are mapped to
 * models and completed by the post-map strategy. The model at FieldIndex is swapped, the whole
 * list is mapped back to stored fields, and IPageService.UpdatePage saves the page.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Converters;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;
using System.Security.Principal;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Shared.Handlers
{
    internal class UpdateFieldedPageFieldHandler :
        IRequestHandler<UpdateFieldedPageFieldRequest, bool>
    {        
        private readonly IMapper _mapper = createFieldMapper();

        private readonly IPageService _pageService;

        private readonly SettingsManager _settings;

        private readonly IPrincipal _user;

        private readonly IPermissionsService _permissionsService;

        private readonly IFieldPostMapStrategy _fieldStrategy;

        public UpdateFieldedPageFieldHandler(IPageService pageService,            
            SettingsManager settings,
            IPrincipal user,
            IPermissionsService permissionsService,
            IAdminPermissionService adminPermissionService, IFieldPostMapStrategy fieldStrategy)
        {
            _settings = settings;            
            _pageService = pageService;
            _user = user;
            _permissionsService = permissionsService;
            _fieldStrategy = fieldStrategy;
        }

        private static IMapper createFieldMapper()
        {
            var config = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile(new FieldModelProfile());
            });

            return config.CreateMapper();
        }

        public async Task<bool> Handle(UpdateFieldedPageFieldRequest request, CancellationToken cancellationToken)
        {
            // This setting is checked before the permission guard, so a disabled feature returns
            // 403 even to callers without edit rights.
            if (!_settings.Cached.GeneralSettings.EnableFrontEndFieldEditing)
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }

            if (request.Field == null)
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest);
            }

            guard(request.PageId);
            var page = _settings.Cached.AppPages.FirstOrDefault(y => y.Id == request.PageId);
            // The index must lie in 0..Count-1, and a null Fields list counts as empty, so every
            // index is rejected. For example, with 3 fields index 2 is accepted while 3 or -1
            // returns false. A missing or non-fielded page also falls through to false.
            if (page is IFieldedPage fieldedPage && request.FieldIndex > -1 && request.FieldIndex < (fieldedPage.Fields?.Count ?? 0))
            {
                // The whole list goes through the model form, not just the changed entry, because
                // the stored list is replaced as a unit below.
                var fields = _mapper.Map<Field[]>(fieldedPage.Fields);
                await _fieldStrategy.ToModel(fieldedPage.Fields, fields);
                // The client's field replaces the model at that position unchanged; the other
                // models keep what mapping and ToModel produced.
                fields[request.FieldIndex] = request.Field;

                var temp = _mapper.Map<PriraTor.WebApps.Administration.Fields.Field[]>(fields);
                fieldedPage.Fields = temp.ToList();
                // FromModel works on the newly assigned Fields list, so it has to run after that
                // assignment and not before.
                await _fieldStrategy.FromModel(fields, fieldedPage.Fields);

                // The cached page instance, already changed in place above, is what gets passed to
                // UpdatePage.
                _pageService.UpdatePage(fieldedPage, request.PageId);
                return true;
            }

            // A missing page, a page without fields and an out-of-range index all end here as
            // false rather than as an error status.
            return false;
        }

        private void guard(string pageId)
        {
            if (!_permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit"))
            {
                throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
            }
        }

    }
}
