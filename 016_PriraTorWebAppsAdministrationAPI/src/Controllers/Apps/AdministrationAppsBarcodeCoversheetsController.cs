/*
 * Exposes HTTP endpoints for reading, updating and creating barcode coversheet page
 * configurations. Each endpoint sends a request object through MediatR and returns the handler's
 * result as 200 OK. The update and create endpoints send their change first and then a separate
 * get request. The response body is therefore the page as read back after the write, not the
 * posted body.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Apps.BarcodeCoversheet;
using PriraTor.WebApps.Administration.API.Requests.Apps.BarcodeCoversheet;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps;

[Route("api/administration/apps/barcodeCoversheets")]
[Authorize(Policy = "administrator")]
[NorvetraPermission("apppages", "apppages.pages")]
public class AdministrationAppsBarcodeCoversheetsController : Controller
{
    /// <summary>
    /// This is the only dependency and every action forwards to it, so the controller keeps no
    /// state of its own between requests.
    /// </summary>
    private readonly IMediator _mediator;
    
    public AdministrationAppsBarcodeCoversheetsController(IMediator mediator)
    {
        _mediator = mediator;
    }
    
    [HttpGet("page/{id}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(BarcodesPage), Description = "Successfully retrieved page configuration")]
    public async Task<IActionResult> GetPage(string id, CancellationToken cancellationToken = default)
    {
        var r = await _mediator.Send(new GetBarcodesPageRequest(id), cancellationToken);

        return Ok(r);
    }

    [HttpPut("page/{id}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(BarcodesPage), Description = "Successfully updated page configuration")]
    public async Task<IActionResult> UpdatePage(string id, [FromBody]BarcodesPage page, CancellationToken cancellationToken = default)
    {
        await _mediator.Send(new UpdateBarcodePageRequest(id, page), cancellationToken);

        // The read-back looks up page.Id from the request body, not the id route value that was
        // sent with the update.
        var r = await _mediator.Send(new GetBarcodesPageRequest(page.Id), cancellationToken);

        return Ok(r);
    }

    [HttpPost("page")]
    [NorvetraPermission("apppages", "apppages.pages.create")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(BarcodesPage), Description = "Successfully created page with configuration")]
    public async Task<IActionResult> CreatePage([FromBody]BarcodesPage page, CancellationToken cancellationToken = default)
    {
        // No result from the create request is checked here; the read-back runs as soon as the
        // send completes.
        await _mediator.Send(new CreateBarcodesPageRequest(page), cancellationToken);
        
        var r = await _mediator.Send(new GetBarcodesPageRequest(page.Id), cancellationToken);

        return Ok(r);
    }
}
