/*
 * MediatR query for the document queues of the instance with the given Guid, answered with a
 * DocumentQueue array.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor;

public class GetDocumentQueuesRequest : IRequest<DocumentQueue[]>
{
    public GetDocumentQueuesRequest(Guid instanceId)
    {
        InstanceId = instanceId;
    }

    public Guid InstanceId { get; }
}
