/*
 * Answers a GetPageFieldsRequest with the API field models of one cached page. Handle first checks
 * that the caller may edit the page and throws 401 otherwise. It then looks the page up by id in
 * the cached settings and returns an empty array when the page is missing or carries no fields.
 * When FieldId is given, the result is the fields with that name, mapped without the post-map
 * strategy. Otherwise every field is mapped and the models are passed with their source fields to
 * the strategy's ToModel before returning.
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
    public class GetPageFieldsRequestHandler :
        IRequestHandler<GetPageFieldsRequest, Field[]>
    {
        /// <summary>
        /// Each handler instance builds its own mapper from FieldModelProfile when it is
        /// constructed.
        /// </summary>
        private readonly IMapper _mapper = createFieldMapper();
        
        private readonly SettingsManager _settings;

        private readonly IFieldPostMapStrategy _fieldStrategy;

        private readonly IPrincipal _user;

        private readonly IPermissionsService _permissionsService;

        private readonly IAdminPermissionService _adminPermissionService;

        public GetPageFieldsRequestHandler(SettingsManager settings,
            IPrincipal user,
            IPermissionsService permissionsService,
            IAdminPermissionService adminPermissionService, IFieldPostMapStrategy fieldStrategy)
        {
            _settings = settings;
            _user = user;
            _permissionsService = permissionsService;
            _adminPermissionService = adminPermissionService;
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

        public async Task<Field[]> Handle(GetPageFieldsRequest request, CancellationToken cancellationToken)
        {
            // The permission check runs before the lookup, so an unauthorised caller gets 401 even
            // for a page id that does not exist.
            guard(request.PageId);
            var page = _settings.Cached.AppPages.FirstOrDefault(y => y.Id == request.PageId);

            if (page == null)
            {
                return Array.Empty<Field>();
            }            

            if (!(page is IFieldedPage fieldedPage))
            {
                return Array.Empty<Field>();
            }

            // FieldId is matched against FieldName, so an unknown name gives an empty array; this
            // branch returns before the ToModel pass below.
            if (!string.IsNullOrEmpty(request.FieldId))
            {
                var pageField = fieldedPage.Fields.Where(y => y.FieldName == request.FieldId).ToList();
                return _mapper.Map<Field[]>(pageField);
            }

            var fields = fieldedPage.Fields;
            var fieldModels = _mapper.Map<Field[]>(fields);
            // ToModel receives both the source fields and the models mapped from them, and is
            // awaited before the array is returned.
            await _fieldStrategy.ToModel(fields, fieldModels);
            return fieldModels;
        }

        /// <summary>
        /// Authorises the user against the owner resource of pageId for the page edit operation; a
        /// failed check ends the request with 401 Unauthorized.
        /// </summary>
        private void guard(string pageId)
        {
            if (!_permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit"))
            {
                throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
            }
        }
    }
}
