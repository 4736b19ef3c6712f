using PriraTor.WebApps.Administration.API.Models.Features.ExternalApi;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi
{
    /// <summary>
    /// Lists the external API endpoint types that can be configured.
    /// </summary>
    public class GetEndpointsRequest : IRequest<EndpointSummaryModel[]>
    {
    }

    /// <summary>
    /// Asks for the settings template of one external API endpoint type.
    /// </summary>
    public class GetEndpointTemplateRequest : IRequest<EndpointTemplateModel>
    {
        public GetEndpointTemplateRequest(string endpointId)
        {
            EndpointId = endpointId;
        }

        public string EndpointId { get; }
    }

    /// <summary>
    /// Replaces the settings of a configured external API endpoint instance.
    /// </summary>
    public class UpdateApiInstanceRequest : IRequest
    {
        public UpdateApiInstanceRequest(Guid instanceId, UpdateApiInstanceModel instance)
        {
            InstanceId = instanceId;
            Instance = instance;
        }

        public Guid InstanceId { get; }
        public UpdateApiInstanceModel Instance { get; }
    }

    /// <summary>
    /// Removes a configured external API endpoint instance.
    /// </summary>
    public class RemoveApiInstanceRequest : IRequest
    {
        public RemoveApiInstanceRequest(Guid instanceId)
        {
            InstanceId = instanceId;
        }

        public Guid InstanceId { get; }
    }
}
