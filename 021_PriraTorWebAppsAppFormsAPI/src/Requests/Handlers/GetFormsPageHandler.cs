/*
 * Returns the id and name of one forms page after checking that the request's user may view it.
 * Handle locates the page, authorizes, then builds the model. A linked forms page passes
 * authorization but yields a null result instead of a model.
 */
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using MediatR;

namespace PriraTor.WebApps.App.Forms.API.Requests.Handlers
{
    public class GetFormsPageHandler(
        IPageLocator<IFormsPage> pageLocator,
        IPermissionsService authz
        ) : IRequestHandler<GetFormsPage, FormsPage>
    {
        private readonly IPageLocator<IFormsPage> _pageLocator = pageLocator;
        private readonly IPermissionsService _authz = authz;

        public Task<FormsPage> Handle(
            GetFormsPage request,
            CancellationToken cancellationToken
            )
        {
            var page = _pageLocator.GetPage(request.PageId);
            // Authorization runs before the linked-page check, so a caller without view rights on
            // a linked page gets UnauthorizedAccessException, not null.
            guard(request.User, page);
            return !(page is ILinkedFormsPage)
                ? generateModel(page)
                : Task.FromResult<FormsPage>(null);
        }

        private void guard(
            IPrincipal user,
            IFormsPage page
            )
        {
            // Permission is checked against the forms resource for this page's id with the view
            // operation; a denial throws rather than returning null.
            if(!_authz.Authorize(user, FormsResource.ForPage(page.Id), "http://webapps.prirator.com/authorization/operations/forms/page#view"))
            {
                throw new System.UnauthorizedAccessException();
            }
        }

        private Task<FormsPage> generateModel(
            IFormsPage page
            )
        {
            return Task
                .FromResult(
                           new FormsPage
                           {
                               Id = page.Id,
                               Name = page.Name
                           }
                           );
        }

    }
}
