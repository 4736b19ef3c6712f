/*
 * Accepts a form post for one capture frontend, forwards its route GUID and the parsed form to the
 * mediator, and returns the handler's result as a 200 response.
 */
using MediatR;
using Microsoft.AspNetCore.Mvc;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.License.Filters;

#nullable enable

namespace PriraTor.WebApps.App.Indexing.API.Controllers;

[LicensedApi("RIA")]
[Route("api/app/indexing/frontends/{frontendId:guid}/capture")]
public class IndexingCaptureFrontendController : Controller
{
    private readonly IMediator _mediator;

    public IndexingCaptureFrontendController(IMediator mediator)
    {
        _mediator = mediator;
    }

    [HttpPost]
    public async Task<IActionResult> SubmitFrontendData(Guid frontendId, CancellationToken cancellationToken)
    {
        // The whole form is read before sending, so a body that is not form-encoded fails here
        // rather than in the handler.
        var data = await _mediator.Send(new SubmitCaptureFrontendDataRequest(frontendId, await Request.ReadFormAsync(cancellationToken)), cancellationToken);
        return Ok(data);
    }
}
