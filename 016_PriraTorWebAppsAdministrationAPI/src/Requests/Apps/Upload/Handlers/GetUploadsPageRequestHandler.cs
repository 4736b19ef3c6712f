/*
 * Loads one upload page from the cached settings and returns it as an UploadsPage model. Handle
 * first checks the page edit permission and throws 401 when it is denied. It then finds the page
 * by id among cached pages of type FUAPage and throws 404 when none matches. The page is mapped
 * with AdministrationUploadsPageProfile. Its field models are then completed by the field post-map
 * strategy, and its permissions are rehydrated onto the model before it is returned.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Uploads;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System.Net;
using System.Security.Principal;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Upload.Handlers
{
    internal class GetUploadsPageRequestHandler : IRequestHandler<GetUploadsPage, UploadsPage>
    {
        /// <summary>
        /// Built once when the type is initialised and shared by all instances; its configuration
        /// uses no injected service.
        /// </summary>
        private static readonly IMapper Mapper = getMapper();

        private readonly ILogger _logger = Log.ForContext<GetUploadsPageRequestHandler>();

        private readonly SettingsManager _settings;

        private readonly IPermissionsPostMapStrategy _permissionMapper;

        private readonly IPrincipal _user;

        private readonly IPermissionsService _permissionsService;

        private readonly IAdminPermissionService _adminPermissionService;
        private readonly IFieldPostMapStrategy _fieldStrategy;

        public GetUploadsPageRequestHandler(SettingsManager settings, IFieldPostMapStrategy fieldStrategy, IUrlHelper urlHelper, IPermissionsPostMapStrategy permissionMapper, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
        {
            _settings = settings;
            _fieldStrategy = fieldStrategy;
            _permissionMapper = permissionMapper;
            _user = user;
            _permissionsService = permissionsService;
            _adminPermissionService = adminPermissionService;
        }

        public async Task<UploadsPage> Handle(GetUploadsPage request, CancellationToken cancellationToken)
        {
            Guard(request.Id);

            var page = getPage(request);
            var model = Mapper.Map<UploadsPage>(page);
            // ToModel takes the stored fields and the field models created by the Map call above,
            // so it must follow that call.
            await _fieldStrategy.ToModel(page.Fields, model.Fields);
            // Permissions are rehydrated onto the finished model last and awaited before the model
            // is returned.
            await _permissionMapper.RehydratePagePermissions(model);
            return model;
        }

        private static IMapper getMapper()
        {
            var configuration = new MapperConfiguration(
                cfg =>
                {
                    cfg.AddProfile<AdministrationUploadsPageProfile>();
                });

            return configuration.CreateMapper();
        }

        /// <summary>
        /// Same page edit check as the field handlers; because it runs first, an id that matches no
        /// page is authorised before getPage can report 404.
        /// </summary>
        private void Guard(string pageId)
        {
            if (!_permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit"))
            {
                throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
            }
        }

        private FUAPage getPage(GetUploadsPage request)
        {
            // Only pages whose runtime type is FUAPage are searched, so an id that belongs to
            // another kind of page also gives 404.
            var page = _settings.Cached.AppPages.OfType<FUAPage>().FirstOrDefault(p => p.Id == request.Id);
            if (page == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound, $"page {request.Id} could not be found");
            }

            return page;
        }
    }
}
