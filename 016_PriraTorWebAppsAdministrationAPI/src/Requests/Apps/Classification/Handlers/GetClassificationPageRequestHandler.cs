/*
 * Returns one classification page for editing. The caller must first be authorized for the page
 * edit operation on that page. The page is then found by id among the cached DCAPage settings and
 * mapped to the API model. The post-map strategy fills in the model's permissions before it is
 * returned. Failures are raised as HttpResponseException with status 401 or 404, so Handle has no
 * error result of its own.
 */
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.Extensions.Logging;
using ClassificationPage = PriraTor.WebApps.Administration.API.Models.Apps.Classification.ClassificationPage;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Classification.Handlers
{
    // ReSharper disable once UnusedType.Global
    internal class GetClassificationPageRequestHandler : IRequestHandler<GetClassificationPageRequest, ClassificationPage>
    {
        private readonly SettingsManager _settings;
        private readonly ILogger<GetClassificationPageRequestHandler> _logger;
        private readonly IPermissionsPostMapStrategy _permissionMapper;
        private readonly IPrincipal _user;
        private readonly IPermissionsService _permissionsService;

        private static IMapper getMapper()
        {
            return new MapperConfiguration(cfg =>
            {
                cfg.AddProfile<AdministrationClassificationPageProfile>();
            }).CreateMapper();
        }

        /// <summary>
        /// Created once per type through getMapper and shared across all requests.
        /// </summary>
        private static readonly IMapper Mapper = getMapper();
        

        public GetClassificationPageRequestHandler(SettingsManager settings, ILogger<GetClassificationPageRequestHandler> logger,
            IPermissionsPostMapStrategy permissionMapper, IPrincipal user, IPermissionsService permissionsService)
        {
            _settings = settings;
            _logger = logger;
            _permissionMapper = permissionMapper;
            _user = user;
            _permissionsService = permissionsService;
        }
        
        public async Task<ClassificationPage> Handle(GetClassificationPageRequest request, CancellationToken cancellationToken)
        {
            // Authorization runs before the lookup, so an unauthorized caller gets 401 even for an
            // id that does not exist.
            Guard(request.Id);
            var page = getPage(request);
            var model = Mapper.Map<ClassificationPage>(page);
            // The strategy receives the freshly mapped model, and Handle returns that same
            // instance afterwards.
            await _permissionMapper.RehydratePagePermissions(model);
            return model;
        }
        
        private void Guard(string pageId)
        {
            // Asks for the page#edit operation on the page-owner resource for this id, so even
            // reading the page requires edit rights.
            var authorized = _permissionsService.Authorize(_user, 
                AppPageOwnerResource.ForPage(pageId), 
                "http://webapps.prirator.com/authorization/operations/page#edit");
            if (authorized)
            {
                return;
            }
            throw new HttpResponseException(HttpStatusCode.Unauthorized,
                    "Unable to edit this page");
        }
        
        private DCAPage getPage(GetClassificationPageRequest request)
        {
            // OfType skips app pages of other kinds, so an id that belongs to a non-classification
            // page also yields 404.
            var page = _settings.Cached.AppPages.OfType<DCAPage>().FirstOrDefault(p => p.Id == request.Id);
            if (page == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound,
                    "page " + request.Id + " could not be found");
            }

            return page;
        }

    }

}
