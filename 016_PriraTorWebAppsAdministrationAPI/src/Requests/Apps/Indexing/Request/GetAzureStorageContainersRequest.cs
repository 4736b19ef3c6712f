/*
 * MediatR request for the container names reachable through one external connection, identified by
 * Guid and answered with a string array.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request;

public class GetAzureStorageContainersRequest : IRequest<string[]>
{
    public GetAzureStorageContainersRequest(Guid externalConnectionId)
    {
        ExternalConnectionId = externalConnectionId;
    }

    public Guid ExternalConnectionId { get; set; }
}
