/*
 * Serves classification page configuration over HTTP with get, update and create actions that
 * delegate to MediatR handlers. Each action answers 200 OK with the page read back by a follow-up
 * get request. Create differs from the other actions because it checks the handler's result before
 * reading the page back, and it can end with an error response instead.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Apps.Classification;
using PriraTor.WebApps.Administration.API.Requests.Apps.Classification;
using PriraTor.WebApps.Domain;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Apps;

[Route("api/administration/apps/classification")]
[Authorize(Policy = "administrator")]
[NorvetraPermission("apppages", "apppages.pages")]
public class AdministrationAppsClassificationController : Controller
{
    private readonly IMediator _mediator;
    
    public AdministrationAppsClassificationController(IMediator mediator)
    {
        _mediator = mediator;
    }
    
    [HttpGet("page/{id}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ClassificationPage), Description = "Successfully retrieved page configuration")]
    public async Task<IActionResult> GetPage(string id, CancellationToken cancellationToken = default)
    {
        var r = await _mediator.Send(new GetClassificationPageRequest(id), cancellationToken);

        return Ok(r);
    }

    [HttpPut("page/{id}")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ClassificationPage), Description = "Successfully updated page configuration")]
    public async Task<IActionResult> UpdatePage(string id, [FromBody]ClassificationPage page, CancellationToken cancellationToken = default)
    {
        await _mediator.Send(new UpdateClassificationPageRequest(id, page), cancellationToken);

        // As in the update flow, the returned page is looked up by the Id in the body, and this
        // get runs only after the update request has completed.
        var r = await _mediator.Send(new GetClassificationPageRequest(page.Id), cancellationToken);

        return Ok(r);
    }

    [HttpPost("page")]
    [NorvetraPermission("apppages", "apppages.pages.create")]
    [SwaggerResponse(HttpStatusCode.OK, typeof(ClassificationPage), Description = "Successfully created page with configuration")]
    [SwaggerResponse(HttpStatusCode.BadRequest, typeof(IList<DomainError>))]
    public async Task<IActionResult> CreatePage([FromBody]ClassificationPage page, CancellationToken cancellationToken = default)
    {
        var result = await _mediator.Send(new CreateClassificationPageRequest(page), cancellationToken);

        // When the create is unsuccessful, the action returns early with the result's own action
        // result, and no read-back is attempted. The BadRequest SwaggerResponse above documents
        // this path as a DomainError list.
        if (result.NotSuccessful)
            return result.ToActionResult();
        
        // This runs only after a successful create and is keyed by the Id the caller put in the
        // posted page.
        var r = await _mediator.Send(new GetClassificationPageRequest(page.Id), cancellationToken);

        return Ok(r);
    }
}
