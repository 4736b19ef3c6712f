/*
 * MediatR request naming the page, observee and node to delete; its handler answers with a bool.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Monitoring.API.Requests;

public class DeleteObserveeNodeRequest(string pageId, Guid observeeId, string nodeId) : IRequest<bool>
{
    public string PageId { get; } = pageId;
    public Guid ObserveeId { get; } = observeeId;
    public string NodeId { get; } = nodeId;
}
