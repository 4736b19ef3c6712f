/*
 * Pairs an integration instance id with a credentials payload in a MediatR request that returns no
 * value. Both are set once in the constructor and are read-only after that.
 */
using System;
using PriraTor.WebApps.Web.API.Models.Integrations;
using MediatR;

namespace PriraTor.WebApps.Web.API.Request.Integrations
{
    public class PutIntegrationCredentialsRequest : IRequest
    {
        public PutIntegrationCredentialsRequest(Guid instanceId, IntegrationCredentialsPayload payload)
        {
            InstanceId = instanceId;
            Payload = payload;
        }

        public Guid InstanceId { get; }

        public IntegrationCredentialsPayload Payload { get; }
    }
}
