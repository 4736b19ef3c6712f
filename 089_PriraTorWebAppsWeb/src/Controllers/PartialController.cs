/*
 * Serves shared assets: custom CSS, the logo, named resources, image field data, share-link icons
 * and favicons. Each action fetches its file through a mediator request and falls back to a 404 or
 * a redirect to a bundled static file. The cache headers keep repeat loads off the server: 600
 * seconds is ten minutes, 10800 seconds is three hours.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Web.Requests;
using PriraTor.WebApps.Web.Requests.Partial;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers
{
    public class PartialController : Controller
    {
        private readonly IMediator _mediator;

        public PartialController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        [ResponseCache(Duration = 600, Location = ResponseCacheLocation.Client)]
        public async Task<ActionResult> GetCustomCss(CancellationToken cancellationToken = default)
        {
            var file = await _mediator.Send(new GetCustomCss(), cancellationToken);

            if (!file.Exists)
                return NotFound();

            // The opened stream is handed to the file result, which sends and disposes it.
            return File(file.Open(), file.ContentType);
        }

        [HttpGet]
        [ResponseCache(Duration = 10800, Location = ResponseCacheLocation.Any)]
        public async Task<IActionResult> GetLogo(CancellationToken cancellationToken = default)
        {
            var file = await _mediator.Send(new GetLogo(), cancellationToken);

            if (!file.Exists)
                return Redirect("~/content/logo.png");
            return File(file.Open(), file.ContentType);
        }

        [HttpGet]
        [Route("Partial/GetResource/{resourceName}")]
        [ResponseCache(Duration = 600, Location = ResponseCacheLocation.Any)]
        public async Task<IActionResult> GetResource(string resourceName, CancellationToken cancellationToken = default)
        {
            var file = await _mediator.Send(new GetResourceRequest(resourceName), cancellationToken);

            // Both a null result and a file that does not exist give a 404 carrying the requested
            // name.
            if (file == null || !file.Exists)
                return NotFound(resourceName);
            return File(file.Open(), file.ContentType);
        }

        [HttpGet]
        [ResponseCache(Duration = 600, Location = ResponseCacheLocation.Client)]
        public async Task<IActionResult> GetImageField(Guid id, CancellationToken cancellationToken = default)
        {
            var response = await _mediator.Send(new GetImageFieldDataRequest(id), cancellationToken);

            // The bytes and content type are sent as given by the handler.
            return File(response.Data, response.ContentType);
        }

        [HttpGet]
        [Route("Partial/sharelink/{shareLinkId}/favicon")]
        [ResponseCache(Duration = 10800, Location = ResponseCacheLocation.Any)]
        public async Task<IActionResult> GetShareLinkIcon(Guid shareLinkId, CancellationToken cancellationToken = default)
        {
            var file = await _mediator.Send(new GetShareLinkIconRequest(shareLinkId), cancellationToken);

            if (file != null)
                return File(file.Data, file.ContentType);
            // Without a share-link icon the default favicon is served through GetIcon, so it
            // passes the same name check.
            return await GetIcon("favicon.ico", cancellationToken);
        }

        [HttpGet]
        [Route("Partial/favicon")]
        [ResponseCache(Duration = 10800, Location = ResponseCacheLocation.Any)]
        public async Task<IActionResult> GetIcon([FromQuery] string favicon, CancellationToken cancellationToken = default)
        {
            // Only a plain name of word characters or hyphens with an ico, png or jpg extension is
            // accepted, in any case: "app-icon.PNG" passes, while "../x.ico" or "a.b.png" fail and
            // return null.
            if (favicon == null || !Regex.IsMatch(favicon, @"^[\w\-]+\.(ico|png|jpg)$", RegexOptions.IgnoreCase))
                return null;

            var file = await _mediator.Send(new GetFaviconRequest(favicon), cancellationToken);

            if (file != null)
                return File(file.Open(), file.ContentType);
            // With no stored favicon the browser is redirected to the static icon of the same
            // name.
            return Redirect($"~/content/images/icons/{favicon}");
        }
    }
}
