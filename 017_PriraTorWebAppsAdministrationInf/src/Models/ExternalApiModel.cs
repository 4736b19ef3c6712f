using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.ExternalApi;

namespace PriraTor.WebApps.Administration.Infrastructure.Models;

/// <summary>
/// Missing from the shipped part: a stored external API endpoint instance as the settings file keeps it
/// (047's ExternalApiEndpointInstanceRepository reads and writes these). Deleted marks removal.
/// </summary>
public class ExternalApiEndpointInstance
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Enabled { get; set; }
    public string EndpointId { get; set; }
    public List<EndpointSetting> Settings { get; set; }
    public bool Deleted { get; set; }
}
