/*
 * Data contract carrying an external API endpoint's id, capability id and JSON settings object,
 * serialized under camel-case names.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

[DataContract]
public class ExternalApiEndpoint
{
    [DataMember(Name = "id")] public Guid Id { get; set; }

    [DataMember(Name = "capabilityId")] public string CapabilityId { get; set; }

    [DataMember(Name = "settings")] public JObject Settings { get; set; }
}
