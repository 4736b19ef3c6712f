/*
 * Returns the editable model of one indexing page, looked up by id. A FluentValidation rule
 * requires a PageId. Handle first checks that the caller may edit that page. It then finds the
 * page among the RIAPage instances and maps it to IndexingPage with a shared AutoMapper instance.
 * Finally it fills the model's fields and permissions through two post-map strategies.
 */
using System;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Permissions.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization.Contracts.Administration;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using FluentValidation;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request
{
    public static class GetIndexingPage
    {
        /// <summary>
        /// Immutable query object whose only input is the id of the page to load.
        /// </summary>
        public class Request : MediatR.IRequest<IndexingPage>
        {
            public string PageId { get; }

            public Request(string pageId)
            {
                PageId = pageId;
            }
        }

        public class Validator : AbstractValidator<Request>
        {
            public Validator()
            {
                // NotEmpty fails for a null or empty PageId and reports this fixed message.
                RuleFor(request => request.PageId).NotEmpty().WithMessage("Id cannot be null or empty");
            }
        }

        public class Handler : MediatR.IRequestHandler<Request, IndexingPage>
        {

            /// <summary>
            /// Built once per process from AdministrationIndexingPageProfile and shared by every
            /// Handler instance, so the profile is not rebuilt per request.
            /// </summary>
            private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
            {
                cfg.AddProfile(new AdministrationIndexingPageProfile());
            }).CreateMapper();

            private readonly IPageService _pageService;
            private readonly IFieldPostMapStrategy _fieldVisitor;
            private readonly IPermissionsPostMapStrategy _permissionMapper;
            private readonly IPrincipal _user;
            private readonly IPermissionsService _permissionsService;
            private readonly IAdminPermissionService _adminPermissionService;

            public Handler(IPageService pageService, IFieldPostMapStrategy fieldVisitor, IPermissionsPostMapStrategy permissionMapper, IPrincipal user, IPermissionsService permissionsService, IAdminPermissionService adminPermissionService)
            {
                _pageService = pageService;
                _fieldVisitor = fieldVisitor;
                _permissionMapper = permissionMapper;
                _user = user;
                _permissionsService = permissionsService;
                _adminPermissionService = adminPermissionService;
            }

            public async Task<IndexingPage> Handle(Request request, CancellationToken cancellationToken)
            {
                // Authorization runs before the lookup. A caller without edit rights gets
                // Unauthorized even for an id that does not exist, never "Page not found".
                Guard(request.PageId);
                // OfType<RIAPage> skips pages of other types, so an id that belongs to a different
                // page type ends up in the "Page not found" branch. The id comparison is ordinal
                // and case-sensitive.
                var existing = _pageService.GetPages().OfType<RIAPage>().FirstOrDefault(p => p.Id == request.PageId);
                if (existing == null)
                {
                    throw new InvalidOperationException("Page not found");
                }
                // The scalar mapping must come first because ToModel writes into model.Fields on
                // the freshly mapped model.
                var model = Mapper.Map<IndexingPage>(existing);
                await _fieldVisitor.ToModel(existing.Fields, model.Fields);

                // Permissions are filled in on the finished model last, after the fields have been
                // converted.
                await _permissionMapper.RehydratePagePermissions(model);

                return model;
            }

            private void Guard(string pageId)
            {
                // Asks the permissions service whether the current principal may perform the
                // page-edit operation on the owner resource for this page id. Even a read
                // therefore requires edit rights.
                if (!_permissionsService.Authorize(_user, AppPageOwnerResource.ForPage(pageId), "http://webapps.prirator.com/authorization/operations/page#edit"))
                {
                    throw new HttpResponseException(HttpStatusCode.Unauthorized, "Unable to edit this page");
                }
            }
        }
    }
}
