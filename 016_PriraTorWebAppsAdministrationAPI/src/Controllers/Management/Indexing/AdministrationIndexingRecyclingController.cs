/*
 * Manages recycled indexing items for administrators: paged listing, restoring one or many items,
 * permanent deletion, downloading an item's content or metadata, and reading or writing the
 * recycling configuration. Each action forwards its inputs to a MediatR request and wraps the
 * handler's result in an HTTP response. Single-item actions identify an item by both an itemId and
 * a fileId. All actions share the same write-level recycling permission, including the GET
 * endpoints.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Controllers.Permissions;
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Recycling;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using NSwag.Annotations;

namespace PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;

[Authorize(Policy = "administrator")]
[Route("api/administration/indexingManagement/recycling")]
public class AdministrationIndexingRecyclingController : Controller
{
    private readonly IMediator _mediator;

    public AdministrationIndexingRecyclingController(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Like the queue listing, this uses POST with the filter in the body. pageSize and pageNumber
    /// are query values with no defaults, so they bind as 0 when absent.
    /// </summary>
    [HttpPost]
    [Route("")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.recycling", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(GetRecyclingItemsResponse), Description = "Gets a list of recycled items")]
    public async Task<IActionResult> GetRecyclingItems([FromBody] GetRecyclingItemsFilter filter, int pageSize, int pageNumber, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new GetRecyclingItemsRequest(filter, pageSize, pageNumber), cancellationToken);
        return Ok(result);
    }

    [HttpPost]
    [Route("restore")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.recycling", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Restores a recycled item")]
    public async Task<IActionResult> RestoreItem(Guid itemId, Guid fileId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new RestoreItemRequest(itemId, fileId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// itemIds is not marked FromBody, so as an array of simple values it binds from query or form
    /// values, for example ?itemIds=a&amp;itemIds=b. Unlike the single restore, no fileId is sent.
    /// </summary>
    [HttpPost]
    [Route("restoreMulti")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.recycling", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Restores a list of recycled items")]
    public async Task<IActionResult> RestoreItems(Guid[] itemIds, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new RestoreItemsRequest(itemIds), cancellationToken);
        return Ok(result);
    }

    [HttpGet]
    [Route("config")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.recycling", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(RecyclingConfigModel), Description = "Gets the recycling config")]
    public async Task<IActionResult> GetRecyclingConfig(CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new GetRecyclingConfigRequest(), cancellationToken);
        return Ok(result);
    }

    [HttpPost]
    [Route("config")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.recycling", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(RecyclingConfigModel), Description = "Sets the recycling config")]
    public async Task<IActionResult> SetRecyclingConfig([FromBody] RecyclingConfigModel model, CancellationToken cancellationToken)
    {
        // The config is written first and then read back with a fresh request, so the caller
        // receives what the get handler returns after the update rather than an echo of the posted
        // model.
        await _mediator.Send(new SetRecyclingConfigRequest(model), cancellationToken);

        var result = await _mediator.Send(new GetRecyclingConfigRequest(), cancellationToken);
        return Ok(result);
    }

    [HttpPost]
    [Route("delete")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.recycling", AccessLevel.Write, null, null)]
    [SwaggerResponse(HttpStatusCode.OK, typeof(void), Description = "Permanently deletes a specified recycling item")]
    public async Task<IActionResult> DeleteRecyclingItem(Guid itemId, Guid fileId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new DeleteItemRequest(itemId, fileId), cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// itemId comes from the route and fileId from the query string. The content type is fixed to
    /// application/octet-stream whatever the file name, and result.Name becomes the download file
    /// name.
    /// </summary>
    [HttpGet]
    [Route("{itemId}/download")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.recycling", AccessLevel.Write, null, null)]
    public async Task<IActionResult> DownloadRecyclingItem(Guid itemId, Guid fileId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new DownloadRecyclingItemRequest(itemId, fileId), cancellationToken);
        return File(result.Stream, "application/octet-stream", result.Name);
    }

    /// <summary>
    /// Mirrors the content download but sends a metadata request; the returned stream is handed
    /// straight to the file result without being disposed here.
    /// </summary>
    [HttpGet]
    [Route("{itemId}/downloadMetadata")]
    [NorvetraPermission("adminActions", "adminActions.indexingManagement.recycling", AccessLevel.Write, null, null)]
    public async Task<IActionResult> DownloadRecyclingItemMetadata(Guid itemId, Guid fileId, CancellationToken cancellationToken)
    {
        var result = await _mediator.Send(new DownloadRecyclingItemMetadataRequest(itemId, fileId), cancellationToken);
        return File(result.Stream, "application/octet-stream", result.Name);
    }
}
