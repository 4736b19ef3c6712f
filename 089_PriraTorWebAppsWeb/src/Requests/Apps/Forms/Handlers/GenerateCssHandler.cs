/*
 * Produces the decoded custom CSS for a forms page. Handle resolves the page by the request's Id.
 * A disabled page gives null, which Handle turns into InvalidOperationException. A public link
 * passes, and any other page needs view permission for the user carried on the request, otherwise
 * UnauthorizedAccessException is thrown. buildModel then decodes the page's Base64 CSS and, for a
 * linked page, the link's CSS as well.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Util.Encoding;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using System;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers
{
    using CssModel = WebApps.Web.Models.Apps.Forms.CssModel;

    public class GenerateCssHandler : IRequestHandler<GenerateCss, CssModel>
    {
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IPermissionsService _authz;
        private readonly EncodingHelper _encodingHelper;

        public GenerateCssHandler(
            IPageLocator<IFormsPage> pageLocator,
            IPermissionsService authz,
            EncodingHelper encodingHelper)
        {
            _pageLocator = pageLocator;
            _authz = authz;
            _encodingHelper = encodingHelper;
        }

        public async Task<CssModel> Handle(GenerateCss request, CancellationToken cancellationToken)
        {
            var page = guardPage(request, request.User);

            // Turns the disabled-page case into an exception, so a caller never receives a model
            // for a disabled page.
            if (page == null)
            {
                throw new InvalidOperationException();
            }

            var model = await buildModel(page, cancellationToken);

            return model;
        }

        private IFormsPage guardPage(GenerateCss request, IPrincipal user)
        {
            var page = _pageLocator.GetPage(request.Id);

            if (!page.Enabled)
            {
                return null;
            }

            if (isPublicLinked(page, out _))
            {
                return page;
            }

            // The principal checked here comes from the request itself, while the attachment
            // handler checks an injected one.
            var authorized = _authz.Authorize(user, FormsResource.ForPage(page.GetBasePage().Id), "http://webapps.prirator.com/authorization/operations/forms/page#view");

            if (authorized)
            {
                return page;
            }

            throw new UnauthorizedAccessException();
        }

        /// <summary>
        /// This check matches the one in the attachment handler; keep the two in step so both
        /// handlers admit the same pages.
        /// </summary>
        private static bool isPublicLinked(
            IFormsPage page,
            out ILinkedFormsPage linked)
        {
            linked = null;

            if (page is ILinkedFormsPage aslinked && aslinked.Link.IsPublic)
            {
                linked = aslinked;
                return true;
            }

            return false;
        }

        private async Task<CssModel> buildModel(IFormsPage page, CancellationToken cancellationToken)
        {
            // Cast once, so the link's CSS is read only when the page is a linked one.
            var linked = page as ILinkedFormsPage;

            // For a page that is not linked, linked is null and FromBase64 receives null for the
            // link CSS.
            var model = new CssModel
            {
                PageCustomCss = _encodingHelper.FromBase64(page.CustomCss),
                LinkCustomCss = _encodingHelper.FromBase64(linked?.Link.CustomCss)
            };

            return model;
        }
    }
}
