// Written for the build: the handlers of the monitoring API's download and delete requests (the requests were
// shipped, their handlers were not). Both find the observee on the monitoring page and hand the work to the
// observee's query service (073); the API controller checks the caller's permission before sending them.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.Monitoring.Query;

namespace PriraTor.WebApps.App.Monitoring.API.Requests;

internal static class MonitoringObservees
{
    public static IObservee Find(IPageManagementService pageManagement, string pageId, string observeeId)
    {
        var page = pageManagement.GetPages().OfType<IMonitoringPage>().FirstOrDefault(p => p.Id == pageId)
                   ?? throw new InvalidOperationException("Monitoring page could not be found");
        if (!Guid.TryParse(observeeId, out var id))
            throw new InvalidOperationException("Observee Id is invalid");
        return page.Observees.FirstOrDefault(o => o.Id == id)
               ?? throw new InvalidOperationException("Observee could not be found");
    }
}

/// <summary>
/// One file is answered as itself; several files, or a node asked for as a whole (DownloadNode), as a zip of the
/// files, named after the node or the observee. Refused when the observee does not allow downloads.
/// </summary>
public class GetFileListDataRequestHandler(IObserveeQueryResolver resolver, IPageManagementService pageManagement)
    : IRequestHandler<GetFileListDataRequest, GetFileListDataResponse>
{
    public async Task<GetFileListDataResponse> Handle(GetFileListDataRequest request, CancellationToken cancellationToken)
    {
        var observee = MonitoringObservees.Find(pageManagement, request.PageId, request.ObserveeId);
        if (!observee.AllowDownloadingFiles)
            throw new InvalidOperationException("Downloading files is not allowed for this observee");

        var service = resolver.For(observee);
        var ids = request.FileIds ?? Array.Empty<string>();
        if (request.DownloadNode)
        {
            var node = ids.FirstOrDefault();
            var children = await service.GetNodeChildren(observee, node, cancellationToken);
            var name = node == null ? observee.Name : (await service.GetNode(observee, node, cancellationToken)).Name;
            ids = children.Where(c => c.Children == null).Select(c => c.Id).ToArray();
            return await zip(service, observee, ids, name + ".zip", cancellationToken);
        }

        if (ids.Length == 1)
        {
            var summary = await service.GetNode(observee, ids[0], cancellationToken);
            var data = new MemoryStream();
            await service.ReadFileNodeData(observee, ids[0], data, cancellationToken);
            data.Position = 0;
            return new GetFileListDataResponse(data, summary.Name);
        }

        return await zip(service, observee, ids, observee.Name + ".zip", cancellationToken);
    }

    private static async Task<GetFileListDataResponse> zip(IObserveeQueryService service, IObservee observee, string[] ids,
        string fileName, CancellationToken cancellationToken)
    {
        var data = new MemoryStream();
        using (var archive = new ZipArchive(data, ZipArchiveMode.Create, true))
        {
            foreach (var id in ids)
            {
                var summary = await service.GetNode(observee, id, cancellationToken);
                var entry = archive.CreateEntry(summary.Name);
                await using var target = entry.Open();
                await service.ReadFileNodeData(observee, id, target, cancellationToken);
            }
        }

        data.Position = 0;
        return new GetFileListDataResponse(data, fileName);
    }
}

/// <summary>
/// Deletes the node through the observee's query service, which deletes only where the observee allows it and
/// answers false when it did not.
/// </summary>
public class DeleteObserveeNodeRequestHandler(IObserveeQueryResolver resolver, IPageManagementService pageManagement)
    : IRequestHandler<DeleteObserveeNodeRequest, bool>
{
    public Task<bool> Handle(DeleteObserveeNodeRequest request, CancellationToken cancellationToken)
    {
        var observee = MonitoringObservees.Find(pageManagement, request.PageId, request.ObserveeId.ToString("D"));
        return resolver.For(observee).DeleteNode(observee, request.NodeId, cancellationToken);
    }
}
