using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Administration.API.Models.Integrations.Facade;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

/// <summary>
/// Template of configuration values required to perform upload operations against an BRILELIN.
/// </summary>
public class IntegrationUploadTemplate
{
    /// <summary>
    /// Identifier of the integration instance.
    /// </summary>
    public required Guid InstanceId { get; init; }

    /// <summary>
    /// Type identifier of the integration instance.
    /// </summary>
    public required string TypeId { get; init; }

    /// <summary>
    /// The identifier of the execution action to be used for this upload operation.
    /// </summary>
    public required string ActionId { get; init; }

    /// <summary>
    /// Upload metadata templates that can be customised by users of webapps.
    /// </summary>
    public required IEnumerable<UploadMetadataTemplateModel> Templates { get; init; }

    /// <summary>
    /// Template fields.
    /// </summary>
    public required IEnumerable<UploadMetadataTemplateModel> Fields { get; init; }

    /// <summary>
    /// Setting definitions required to perform upload operations.
    /// </summary>
    public required IEnumerable<Setting> Settings { get; init; }

    /// <summary>
    /// Indicates whether webapps users can provide their own static value templates for upload metadata.
    /// </summary>
    public required bool AllowUser { get; init; }

    /// <summary>
    /// The collection of supported field types for this integration.
    /// </summary>
    public required IEnumerable<string> FieldTypes { get; init; }
}
