using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Integrations.Upload;

namespace PriraTor.WebApps.Integrations.Abstractions;

/// <summary>
/// Returned by GetUploadDefaultPropertiesTemplate and taken by UploadDocument. No member is
/// required, so collections may be null.
/// </summary>
public class UploadDefaultPropertiesTemplate
{
    /// <summary>
    /// An ID that is unique to an instance of the Integration,
    ///  allowing consumers to determine if the upload template belongs to a particular integration.
    /// </summary>
    public Guid InstanceId { get; set; }

    public IEnumerable<Setting> Settings { get; set; }

    public IEnumerable<IUploadMetadataItem> Fields { get; set; }

    public bool AllowUserFields { get; set; }

    public IEnumerable<string> FieldTypes { get; set; }

    public IEnumerable<IUploadMetadataItem> Templates { get; set; }
}
