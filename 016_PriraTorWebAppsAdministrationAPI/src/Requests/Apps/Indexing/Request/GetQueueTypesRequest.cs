/*
 * MediatR request for queue type models, answered with an array. Both filters, page id and type,
 * are optional and default to null.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request;

public class GetQueueTypesRequest : IRequest<QueueTypeModel[]>
{
    public GetQueueTypesRequest(string? pageId = null, string? type = null)
    {
        PageId = pageId;
        Type = type;
    }

    public string? PageId { get; }

    public string? Type { get; }
}
