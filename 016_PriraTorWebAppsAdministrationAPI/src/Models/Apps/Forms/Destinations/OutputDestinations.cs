using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.API.Models.Shared.Output.Models;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Forms.Destinations;

/// <summary>
/// Sends the submission to an HTTP endpoint. TypeId matches the stored ApiEndpointOutputConfiguration.
/// </summary>
public sealed class ApiEndpointDestination : Destination
{
    public override string TypeId => "PriraTor.OutputConfiguration.ApiEndpoint";
    public string? HttpMethod { get; set; }
    public string? EndpointUrl { get; set; }
    public ApiEndpointHeaderModel[] Headers { get; set; } = [];
    public string? Body { get; set; }
    public string? BodyType { get; set; }
}

/// <summary>
/// One HTTP header sent with an API endpoint output.
/// </summary>
public class ApiEndpointHeaderModel
{
    public string? Key { get; set; }
    public string? Value { get; set; }
}

/// <summary>
/// Writes the output items to a container of an Azure Blob storage connection.
/// </summary>
public sealed class AzureBlobStorageDestination : Destination
{
    public override string TypeId => "PriraTor.OutputConfiguration.AzureBlobStorage";
    public Guid ExternalConnectionId { get; set; }
    public string? Container { get; set; }
    public string? OutputDirectory { get; set; }
    public OutputFileItem[] Items { get; set; } = [];
}

/// <summary>
/// Uploads the submission through the integration server.
/// </summary>
public sealed class IntegrationServerDestination : Destination
{
    public override string TypeId => "PriraTor.OutputConfiguration.IntegrationServer";
    public UploadSettingsModel? Integration { get; set; }
    public NamingSettingsModel? Naming { get; set; }
    public bool IncludeMetadata { get; set; }
    public string? MetadataFileName { get; set; }
}

/// <summary>
/// Uploads the submission to a PriraTor server.
/// </summary>
public sealed class PriraTorServerDestination : Destination
{
    public override string TypeId => "PriraTor.OutputConfiguration.PriraTorServer";
    public PriraTorOutputConfigurationModel? Configuration { get; set; }
    public NamingSettingsModel? Naming { get; set; }
}
