/*
 * Field that carries an optional string value and an optional configuration. That configuration
 * names an external API instance, a capability id and a list of endpoint settings, whose type
 * comes from the ExternalApi namespace imported under an alias.
 */
using ExternalApi = PriraTor.WebApps.Administration.ExternalApi;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class ExternalApiField : Field
{
    public new const string TypeId = "externalApi";

    public string? Value { get; set; }
    public ExternalApiConfigModel? ExternalApiConfig { get; set; }
}

public class ExternalApiConfigModel
{
    public Guid InstanceId { get; set; }
    public string CapabilityId { get; set; }
    /// <summary>
    /// Settings has no initializer, so it is null until JSON supplies a list.
    /// </summary>
    public List<ExternalApi.EndpointSetting> Settings { get; set; }
}
