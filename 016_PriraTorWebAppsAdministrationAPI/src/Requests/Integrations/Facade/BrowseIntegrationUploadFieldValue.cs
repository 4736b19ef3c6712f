/*
 * Holds the input for browsing the static values of one upload field: the integration instance and
 * action, settings, field configuration, view path, target field name and browse page descriptor.
 * Every property is required, so an object initializer must set all seven.
 */
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Facade;

public class BrowseIntegrationUploadFieldValue : IRequest<BrowseUploadFieldValueResponse>
{
    required public Guid InstanceId { get; init; }

    required public string ActionId { get; init; }
    
    required public IReadOnlyList<Setting> Settings { get; init; }
    
    required public IReadOnlyList<UploadMetadataConfigurationModel> Fields { get; init; }
    
    required public string[] ViewPath { get; init; }

    required public string TargetFieldName { get; init; }

    required public StaticValueBrowsePageDescriptorModel PageDescriptor { get; init; }
}
