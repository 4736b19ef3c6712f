/*
 * Upload metadata that System.Text.Json writes with a "$metadataType" discriminator. "UploadField"
 * marks a single field and "UploadFieldSet" a set. A runtime type not listed is written with this
 * interface's contract instead of failing.
 */
using System.Text.Json.Serialization;
using System.Text.Json;

namespace PriraTor.WebApps.Integrations.Upload;

/// <summary>
/// Both registered types must keep their discriminator strings stable, or stored JSON no longer
/// maps back.
/// </summary>
[JsonPolymorphic(
    TypeDiscriminatorPropertyName = "$metadataType",
    UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UploadMetadataField), typeDiscriminator: "UploadField")]
[JsonDerivedType(typeof(UploadMetadataFieldSet), typeDiscriminator: "UploadFieldSet")]

public interface IUploadMetadataItem
{
    string Name { get; set; }
    bool IsIgnored { get; set; }
    bool IsUserCustom { get; set; }
    string TemplateName { get; set; }
}
