/*
 * Key and value pair serialized as "key" and "value", with public setters for callers to fill.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
public class VueIntegrationLookupExistingFieldModel
{
    [DataMember(Name = "key")]
    public string Key { get; set; }

    [DataMember(Name = "value")]
    public string Value { get; set; }
}
