/*
 * Builds an ExternalApiEndpoint for a field. It loads the endpoint instance named in the field's
 * config, then asks the endpoint service for the field-level configuration, which becomes the
 * endpoint's settings. Both dependencies come in through the constructor.
 */
using System.Linq;
using PriraTor.WebApps.Administration.ExternalApi;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.ExternalApi;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

public class VueExternalApiEndpointFactory
{
    private readonly IExternalApiEndpointService _endpointService;
    private readonly IExternalApiEndpointInstanceRepository _endpointInstanceRepository;

    public VueExternalApiEndpointFactory(IExternalApiEndpointService endpointService, IExternalApiEndpointInstanceRepository endpointInstanceRepository)
    {
        _endpointService = endpointService;
        _endpointInstanceRepository = endpointInstanceRepository;
    }

    public ExternalApiEndpoint For(ExternalApiField field)
    {
        // The returned Id comes from the loaded instance rather than directly from the config's
        // InstanceId.
        var instance = _endpointInstanceRepository.Get(field.ExternalApiConfig.InstanceId);

        // The config's settings are copied into an array before the service call.
        var fieldConfiguration =
            _endpointService.GetFieldConfiguration(instance.Id,
                                                   field.ExternalApiConfig.CapabilityId,
                                                   field.ExternalApiConfig.Settings.ToArray());

        return new ExternalApiEndpoint
        {
            Id = instance.Id, CapabilityId = field.ExternalApiConfig.CapabilityId, Settings = fieldConfiguration
        };
    }
}
