/*
 * Runs the barcode coversheet pages: a form page, a form post that becomes a barcode result, and
 * then either an HTML print view or a PDF download. Each step is passed to the mediator as a
 * request object. The form values travel from the post to the output page as one encoded query
 * string in the data parameter, which the print and PDF actions parse back.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using PriraTor.WebApps.Filters;
using PriraTor.WebApps.License.Filters;
using PriraTor.WebApps.Web.Requests.Apps.BarcodeCoversheet;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace PriraTor.WebApps.Web.Controllers.Apps
{
    [Licensed("BCG")]
    [Authorize(Policy = "NorvetraAuthorize")]
    [PageEnabledFilter]
    public class BCGController : Controller
    {
        private readonly IMediator _mediator;

        public BCGController(IMediator mediator)
        {
            _mediator = mediator;
        }

        [HttpGet]
        public ActionResult Index(string urlName, String data = null)
        {
            // Sends the entry URL on to the routed fields page with urlName and data unchanged.
            return RedirectToAction(nameof(Fields), new {urlName, data});
        }

        [HttpGet]
        [Route("bcg/fields/{urlName}")]
        public async Task<ActionResult> Fields(string urlName, string? data = null)
        {
            // A given data string is parsed as a query string, so "a=1&b=x" prefills a with 1 and
            // b with x; without it Data stays null.
            var model = await _mediator.Send(new BarcodeInputRequest(urlName) {Data = data != null ? HttpUtility.ParseQueryString(data) : null});
            return View(model);
        }

        [HttpPost]
        [Route("bcg/print/{urlName}")]
        public async Task<ActionResult> Print(String urlName, string barcode_type)
        {
            var result = await _mediator.Send(new CreateBarcodeFromFormRequest(urlName, await Request.ReadFormAsync()) {BarcodeType = barcode_type});

            // Any output format other than html or pdf throws, so a new format needs its own
            // branch here.
            return result.Output switch
            {
                Administration.Pages.Barcode.OutputFormat.html => RedirectToAction(nameof(Print), new
                {
                    data = encodeAsUrl(result.Values),
                    urlName = result.PageId
                }),
                Administration.Pages.Barcode.OutputFormat.pdf => RedirectToAction(nameof(PDF), new
                {
                    data = encodeAsUrl(result.Values),
                    urlName = result.PageId
                }),
                _ => throw new ArgumentOutOfRangeException()
            };
        }
        
        /// <summary>
        /// Only values are URL-encoded, not keys: {name: "A B", id: "7"} becomes
        /// "name=A+B&amp;id=7", which the GET actions read back with ParseQueryString.
        /// </summary>
        private string encodeAsUrl(NameValueCollection responseValues)
        {
            return string.Join("&", responseValues.AllKeys.Select(a => $"{a}={HttpUtility.UrlEncode(responseValues[a])}"));
        }

        [HttpGet]
        [Route("bcg/print/{urlName}")]
        public async Task<ActionResult> Print(String data, String urlName, string barcode_type)
        {
            var model = await _mediator.Send(new GetPrintPageRequest(HttpUtility.ParseQueryString(data), urlName, barcode_type));
            return View(model);
        }

        [HttpGet]
        [Route("bcg/pdf/{urlName}")]
        public async Task<ActionResult> PDF(String data, string barcode_type, string urlName)
        {
            // Generate the PDF barcodes
            var ms = new MemoryStream();
            // On success the file result takes over ms, so the stream is disposed here only when
            // generation throws.
            try
            {
                await _mediator.Send(new GeneratePdfRequest(ms, HttpUtility.ParseQueryString(data), barcode_type, urlName));
                return File(ms, "application/pdf");
            }
            catch
            {
                await ms.DisposeAsync();
                throw;
            }
        }
    }
}
