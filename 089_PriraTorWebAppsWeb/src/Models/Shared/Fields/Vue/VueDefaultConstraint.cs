/*
 * One serializable condition: a property, an operator and a value to compare, plus a hidden flag.
 */
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
public class VueDefaultConstraint
{
    [DataMember(Name = "property")] public string Property { get; set; }

    [DataMember(Name = "operator")] public string Operator { get; set; }

    [DataMember(Name = "value")] public string Value { get; set; }

    [DataMember(Name = "hidden")] public bool Hidden { get; set; }
}
