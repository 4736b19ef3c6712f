/*
 * Display text and value pair whose setters are internal, serialized as display and value.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
internal class VueFindExistingValueModel
{
    [DataMember(Name = "display")]
    public string Display { get; internal set; }

    [DataMember(Name = "value")]
    public string Value { get; internal set; }
}
