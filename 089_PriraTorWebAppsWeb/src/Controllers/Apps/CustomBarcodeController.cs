/*
 * Shows a custom barcode page and serves the barcode as a PNG image. Both actions pass their work
 * to the mediator: Index builds the page model from optional type and text, and Image fills a
 * memory stream that is sent back as the file.
 */
using System.IO;
using System.Threading.Tasks;
using System.Web;
using PriraTor.WebApps.Administration.Exceptions;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using PriraTor.WebApps.Web.Requests.Apps.CustomBarcode;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers.Apps
{
    [Licensed("CBG")]
    [PageEnabledFilter]
    [Route("app/custom-barcode")]
    public class CustomBarcodeController : Controller
    {
        private readonly IMediator _mediator;

        public CustomBarcodeController(IMediator mediator)
        {
            _mediator = mediator;
        }
        
        [HttpGet]
        public async Task<ActionResult> Index(string pageId, string? barcodeType, string? barcodeText)
        {
            var model = await _mediator.Send(new CustomBarcodeRequest(pageId)
            {
                BarcodeType = barcodeType,
                BarcodeText = barcodeText
            });
            return View(model);
        }
        
        /// <summary>
        /// The image action is open without sign-in, so the image URL can be loaded on its own.
        /// </summary>
        [HttpGet("Image")]
        [AllowAnonymous]
        public async Task<FileStreamResult> Image(string data, string type, int? dpi = null)
        {
            var ms = new MemoryStream();
            try
            {
                // data is URL-decoded once more before generation, on top of the decoding done by
                // model binding.
                await _mediator.Send(new GenerateCustomBarcodeImageRequest(ms, HttpUtility.UrlDecode(data), type, dpi));

                // Rewinds the stream after generation so the PNG is sent from its first byte.
                ms.Position = 0;

                return File(ms, "image/png");
            }
            catch
            {
                // Disposed only on failure; on success the file result takes over the stream.
                ms.Dispose();
                throw;
            }
        }
    }
}
