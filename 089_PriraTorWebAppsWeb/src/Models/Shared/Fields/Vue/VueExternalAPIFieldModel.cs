/*
 * Client model for an external API field, typed "externalApi", carrying the field's CSS, raw value
 * and API configuration.
 */
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.ExternalApi;
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
internal class VueExternalAPIFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "externalApi";

    public VueExternalAPIFieldModel(ExternalApiField field) : base(field)
    {
        CustomCss = field.CustomCss;
        Value = field.FieldValue;
        ExternalApiConfig = field.ExternalApiConfig;
    }

    [DataMember(Name = "value")] public string Value { get; set; }

    /// <summary>
    /// The constructor does not fill this property, so it stays null unless a caller assigns it.
    /// </summary>
    [DataMember(Name = "externalApiSettings")]
    public ExternalApiEndpoint ExternalApiSettings { get; set; }

    [DataMember(Name = "externalApiConfig")]
    public ExternalApiConfig ExternalApiConfig { get; set; }
}
