/*
 * Builds the view model for a form's barcode page. Handle looks up the page by the request's
 * FormId and copies its id and name into a page model. It flags whether the page is linked and
 * builds the URL of the Forms controller's GenerateCss action for that page. The request's
 * generated barcode URL passes through unchanged.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers
{
    using PageModel = WebApps.Web.Models.Apps.Forms.PageModel;

    public class GenerateBarcodeRequestHandler : IRequestHandler<GenerateBarcodeRequest, GenerateBarcodeModel>
    {
        private readonly IPageLocator<IFormsPage> _pageLocator;
        private readonly IUrlHelper _urlHelper;

        public GenerateBarcodeRequestHandler(
            IPageLocator<IFormsPage> pageLocator,
            IUrlHelper urlHelper)
        {
            _pageLocator = pageLocator;
            _urlHelper = urlHelper;
        }

        private PageModel createPageModel(IFormsPage page)
        {
            return new PageModel
            {
                Id = page.Id,
                Name = page.Name
            };
        }

        private IFormsPage getPage(GenerateBarcodeRequest request)
        {
            return _pageLocator.GetPage(request.FormId);
        }

        /// <summary>
        /// Completes without awaiting anything, because every value comes from the page locator and
        /// the URL helper.
        /// </summary>
        public async Task<GenerateBarcodeModel> Handle(GenerateBarcodeRequest request, CancellationToken cancellationToken)
        {
            var page = getPage(request);

            // IsEmbedded is true for any linked page, public or not; CssUrl sends the page's id as
            // the id route value, the same id the CSS handler looks up.
            var model = new GenerateBarcodeModel
            {
                Page = createPageModel(page),
                IsEmbedded = page is ILinkedFormsPage,
                CssUrl = _urlHelper.Action(
                    "GenerateCss",
                    "Forms",
                    new
                    {
                        id = page.Id
                    }),
                BarcodeGeneratedURL = request.BarcodeGeneratedURL
            };

            return model;
        }
    }
}
