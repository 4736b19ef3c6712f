/*
 * Builds the editable API model of one forms page. The handler first checks that the current user
 * may edit the page and throws 401 if not. It then takes the matching DFAPage from the cached
 * settings, or throws 404. It maps that page with a static AutoMapper instance and lets the field
 * and payment strategies fill the mapped model's collections. Last, it writes an absolute URL onto
 * each share link and rehydrates page permissions onto the model. Each later step writes into the
 * object the mapping produced, so the mapping has to come first.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Forms;
using PriraTor.WebApps.Administration.API.Requests.Features.Payments;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Serilog;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms
{
    /// <summary>
    /// MediatR request naming the page to load; Id is compared by exact string match against cached
    /// page ids.
    /// </summary>
    internal class GetFormsPage : IRequest<FormsPage>
    {
        public string Id { get;  }
        public GetFormsPage(string id)
        {
            Id = id;
        }
    }
}

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Forms.Handlers
{
    internal class GetFormsPageRequestHandler : IRequestHandler<GetFormsPage, FormsPage>
    {
        private readonly SettingsManager _settings;
        private readonly IPermissionsPostMapStrategy _permissionMapper;
        private readonly IPaymentModelStrategy _paymentStrategy;
        private readonly IPrincipal _user;
        private readonly IPermissionsService _permissionsService;
        private readonly IAdminPermissionService _adminPermissionService;
        private readonly IFieldPostMapStrategy _fieldStrategy;
        private readonly IUrlHelper _urlHelper;
        private readonly IHttpContextAccessor _contextAccessor;
        /// <summary>
        /// Built once per process from the forms page profile and shared by every handler instance.
        /// </summary>
        private static readonly IMapper Mapper = getMapper();
        private readonly ILogger _logger = Log.ForContext<GetFormsPageRequestHandler>();

        public GetFormsPageRequestHandler(SettingsManager settings, IFieldPostMapStrategy fieldStrategy, IUrlHelper urlHelper, IHttpContextAccessor contextAccessor, 
                                          IPermissionsPostMapStrategy permissionMapper, IPaymentModelStrategy paymentStrategy, IPrincipal user, IPermissionsService permissionsService,
                                          IAdminPermissionService adminPermissionService)
        {
            _settings = settings;
            _fieldStrategy = fieldStrategy;
            _urlHelper = urlHelper;
            _contextAccessor = contextAccessor;
            _permissionMapper = permissionMapper;
            _paymentStrategy = paymentStrategy;
            _user = user;
            _permissionsService = permissionsService;
            _adminPermissionService = adminPermissionService;
        }

        public async Task<FormsPage> Handle(GetFormsPage request, CancellationToken cancellationToken)
        {
            // Authorization runs before the lookup, so a caller without edit rights gets 401 even
            // for an id that matches no page.
            Guard(request.Id);
            var page = getPage(request);
            var model = Mapper.Map<FormsPage>(page);
            await _fieldStrategy.ToModel(page.Fields, model.Fields);
            await _paymentStrategy.ToModel(page.Payments, model.Payments);
            // The link objects are changed in place and nothing is returned.
            generateLinkUrls(model.Sharing.Links);
            await _permissionMapper.RehydratePagePermissions(model);
            return model;
        }

        private void generateLinkUrls(IEnumerable<Link> links)
        {
            // The current request's scheme is passed to Action so each generated URL is absolute
            // and uses http or https as the caller did.
            var httpContext = _contextAccessor.HttpContext;
            foreach (var link in links)
            {
                // Logged at debug level once per link, before its URL is built.
                _logger.Debug("Generating best url for link {linkId}", link.Id);
                link.Url = _urlHelper.Action("Generate", "Forms", new { pageId = getBestLink(link) }, httpContext.Request.Scheme);
            }
        }

        /// <summary>
        /// A non-empty alias wins over the id, so an aliased link gets an address like
        /// ".../app/forms/page/spring-signup" instead of one carrying the link id.
        /// </summary>
        private string getBestLink(Link link)
        {
            if (!string.IsNullOrEmpty(link.Alias))
            {
                return link.Alias;
            }
            return link.Id.ToString();
        }

        private static IMapper getMapper()
        {
            var config = new MapperConfiguration(cfg => { cfg.AddProfile<AdministrationFormsPageProfile>(); });
            return config.CreateMapper();
        }

        private void Guard(string pageId)
        {
            if (!_permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId),
                    "http://webapps.prirator.com/authorization/operations/page#edit"))
            {
                // The status is 401 here even when the user is signed in but lacks edit rights on
                // this page.
                throw new HttpResponseException(HttpStatusCode.Unauthorized,
                    "Unable to edit this page");
            }
        }

        private DFAPage getPage(GetFormsPage request)
        {
            // Only DFAPage entries are searched, so a page of another type with the same id is
            // treated as missing; if ids repeat, the first match wins.
            var page = _settings.Cached.AppPages.OfType<DFAPage>().FirstOrDefault(p => p.Id == request.Id);
            if (page == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound, $"page {request.Id} could not be found");
            }

            return page;
        }
    }
}
