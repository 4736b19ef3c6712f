/*
 * Binds one external API instance, by its Guid, to a capability id and its list of endpoint
 * settings.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.ExternalApi;

public class ExternalApiConfig
{
    public Guid InstanceId { get; set; }

    public string CapabilityId { get; set; } = null;
    
    public List<EndpointSetting> Settings { get; set; }
}
