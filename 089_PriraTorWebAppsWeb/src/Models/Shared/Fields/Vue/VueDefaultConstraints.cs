/*
 * Groups conditions under a type string and a mode string.
 */
using System;
using System.Runtime.Serialization;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
public class VueDefaultConstraints
{
    [DataMember(Name = "type")]
    public string Type { get; set; }

    [DataMember(Name = "mode")]
    public string Mode { get; set; }

    /// <summary>
    /// Starts as an empty array, so it serializes as an empty list unless something else is
    /// assigned.
    /// </summary>
    [DataMember(Name = "conditions")]
    public VueDefaultConstraint[] Conditions { get; set; } = Array.Empty<VueDefaultConstraint>();
}
