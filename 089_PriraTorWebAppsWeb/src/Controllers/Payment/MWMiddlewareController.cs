/*
 * Takes Merchant Warrior payment calls for a page and answers them as JSON. A getMerchantSession
 * call is passed to the mediator together with the page id; every other method gets an authorized
 * reply built from the payload.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Web.Authorization.NorvetraAuthorization;
using PriraTor.WebApps.Web.Models.Fields.Payments;
using PriraTor.WebApps.Web.Requests.Apps.Forms;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Web.Controllers.Payment
{
    [NorvetraAuthorize]
    [Route("api/pages/{pageId}/merchantWarrior")]
    public class MWMiddlewareController : Controller
    {
        private readonly IMediator _mediator;

        public MWMiddlewareController(IMediator mediator)
        {
            _mediator = mediator;
        }
        
        [HttpPost("bounce")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MwMiddlewareGetSessionResponse))]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MwMiddlewareProcessCardResponse))]
        public async Task<IActionResult> Bounce([FromBody] MwMiddlewareRequest payload, string pageId, CancellationToken cancellationToken)
        {
            // The match is exact and case-sensitive, so any other spelling takes the reply path
            // below.
            if (payload.Method == "getMerchantSession")
            {
                var response = await _mediator.Send(new GetMerchantSessionRequest(payload, pageId), cancellationToken);
                return Ok(response);
            }

            // Response code 0 with "Authorized" is returned for every other method, and the wallet
            // token, method, amount, currency and product are copied unchanged from the payload.
            return Ok(new MwMiddlewareProcessCardResponse
            {
                ResponseCode = 0,
                ResponseMessage = "Authorized",
                DigitalWalletToken = payload.DigitalWalletToken,
                Method = payload.Method,
                TransactionAmount = payload.TransactionAmount,
                TransactionCurrency = payload.TransactionCurrency,
                TransactionProduct = payload.TransactionProduct
            });
        }
    }
}
