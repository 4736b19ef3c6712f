// Written for the build: the monitoring app's API controller, whose assembly 089's Startup adds as an application
// part and whose MediatR handlers MonitoringModule registers. It answers the monitoring page (089's
// Controllers/Apps/MonitoringController) with an observee's node, its parents and children, and serves the shipped
// file requests: a file's information, downloads and deletes. Every action needs the MTF licence (as every app API
// controller) and the page's view permission.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.App.Monitoring.API.Models;
using PriraTor.WebApps.App.Monitoring.API.Requests;
using PriraTor.WebApps.Authorization.Contracts.Pages.Monitoring;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.License.Filters;
using PriraTor.WebApps.Monitoring.Query;

namespace PriraTor.WebApps.App.Monitoring.API.Controllers;

/// <summary>
/// Every action resolves the observee through find first. An unknown page, a refused view
/// permission, or an unknown or malformed observee id all answer 404 before any service or mediator
/// call.
/// </summary>
[LicensedApi("MTF")]
[Authorize]
[ApiController]
[Route("api/app/monitor/pages/{pageId}/observees/{observeeId}")]
public class MonitoringController : ControllerBase
{
    /// <summary>
    /// This operation identifier is checked against the page resource in find, and it is the only
    /// permission the controller checks itself.
    /// </summary>
    private const string ViewOperation = "http://webapps.prirator.com/authorization/operations/monitoring/page#view";

    private readonly IMediator _mediator;
    private readonly IObserveeQueryResolver _resolver;
    private readonly IPermissionsService _permissions;
    private readonly IPageManagementService _pageManagement;

    public MonitoringController(IMediator mediator, IObserveeQueryResolver resolver, IPermissionsService permissions,
        IPageManagementService pageManagement)
    {
        _mediator = mediator;
        _resolver = resolver;
        _permissions = permissions;
        _pageManagement = pageManagement;
    }

    /// <summary>
    /// Without a nodeId, the service is asked for the node with null, children are fetched under
    /// the returned node's id, and parents stay empty. Children are listed in full so TotalChildren
    /// counts them all, then paged with a negative skip or take treated as 0. Example: skip 200 and
    /// take 100 over 250 children return the last 50, with TotalChildren 250.
    /// </summary>
    [HttpGet("nodes")]
    public async Task<ActionResult<ObserveeNode>> GetNode(string pageId, string observeeId, [FromQuery] string? nodeId,
        [FromQuery] int skip = 0, [FromQuery] int take = 100, CancellationToken cancellationToken = default)
    {
        var observee = find(pageId, observeeId);
        if (observee == null) return NotFound();

        // The resolver picks the query service for this observee, and every node call below goes
        // through it.
        var service = _resolver.For(observee);
        var node = await service.GetNode(observee, nodeId, cancellationToken);
        var children = (await service.GetNodeChildren(observee, nodeId ?? node.Id, cancellationToken)).ToList();
        var parents = nodeId == null ? Enumerable.Empty<INodeChild>() : await service.GetParents(observee, nodeId, cancellationToken);
        return new ObserveeNode
        {
            Observee = new ObserveeSummary
            {
                Id = observee.Id.ToString("D"), Name = observee.Name, Description = observee.Description, Type = observee.Type
            },
            Node = new NodeSummary { Id = node.Id, Name = node.Name, Items = node.Items, Modified = node.Modified, Exists = node.Exists },
            Parents = parents.Select(child).ToArray(),
            Children = children.Skip(Math.Max(skip, 0)).Take(Math.Max(take, 0)).Select(child).ToArray(),
            TotalChildren = children.Count,
            AllowDownloadingFiles = observee.AllowDownloadingFiles,
            AllowDeletingFiles = observee.AllowDeletingFiles
        };
    }

    [HttpGet("files/{fileId}")]
    public async Task<ActionResult<FileNodeInformation>> GetFileInformation(string pageId, string observeeId, string fileId,
        CancellationToken cancellationToken)
    {
        // The observee check only gates the call. The request carries the raw ids and the current
        // user to its handler.
        if (find(pageId, observeeId) == null) return NotFound();
        return await _mediator.Send(new GetFileInformation.Request(pageId, observeeId, fileId, User), cancellationToken);
    }

    [HttpGet("download")]
    public async Task<IActionResult> Download(string pageId, string observeeId, [FromQuery] string[] fileIds,
        [FromQuery] bool downloadNode = false, CancellationToken cancellationToken = default)
    {
        var observee = find(pageId, observeeId);
        // A disabled download flag is answered with 404, the same as a missing observee. The
        // stream is returned as a generic binary file under the handler's file name.
        if (observee == null || !observee.AllowDownloadingFiles) return NotFound();
        var response = await _mediator.Send(new GetFileListDataRequest(fileIds, pageId, observeeId, downloadNode), cancellationToken);
        return File(response.FileStream, "application/octet-stream", response.FileName);
    }

    [HttpDelete("nodes")]
    public async Task<IActionResult> Delete(string pageId, string observeeId, [FromQuery] string nodeId,
        CancellationToken cancellationToken)
    {
        var observee = find(pageId, observeeId);
        if (observee == null) return NotFound();
        // The handler's boolean decides the answer: true gives 204 No Content and false gives 400.
        var deleted = await _mediator.Send(new DeleteObserveeNodeRequest(pageId, observee.Id, nodeId), cancellationToken);
        return deleted ? NoContent() : BadRequest();
    }

    /// <summary>
    /// The observee of a monitoring page that the caller may view, or null (a page the caller may not see is
    /// answered as a missing one).
    /// </summary>
    private IObservee? find(string pageId, string observeeId)
    {
        var page = _pageManagement.GetPages().OfType<IMonitoringPage>().FirstOrDefault(p => p.Id == pageId);
        if (page == null || !_permissions.Authorize(User, MonitoringResource.ForPage(pageId), ViewOperation))
            return null;
        // An id that is not a Guid, or one that this page does not list, gives null.
        return Guid.TryParse(observeeId, out var id) ? page.Observees.FirstOrDefault(o => o.Id == id) : null;
    }

    /// <summary>
    /// The same mapping serves both parents and children, so they share one shape in the response.
    /// </summary>
    private static ObserveeNodeChild child(INodeChild c) => new ObserveeNodeChild
    {
        SubType = c.Type, Id = c.Id, Name = c.Name, Modified = c.Modified, Children = c.Children
    };
}
