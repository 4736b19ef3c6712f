/*
 * Describes one stored external API endpoint instance: its Guid, the endpoint id it is built on, a
 * name and description, plus Enabled and Deleted flags and its settings.
 */
using System;

namespace PriraTor.WebApps.Administration.ExternalApi;

public class ExternalApiEndpointInstance
{
    public Guid Id { get; set; }
    public string EndpointId { get; set; }
    public string Name { get; set; }    
    public string Description { get; set; }
    public bool Enabled { get; set; }
    public EndpointSetting[] Settings { get; set; }
    public bool Deleted { get; set; }
}
