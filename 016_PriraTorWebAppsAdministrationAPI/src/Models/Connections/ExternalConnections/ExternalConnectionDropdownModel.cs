/*
 * Short view of an external connection for selection lists: its id, name, description and a type
 * string.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class ExternalConnectionDropdownModel
{
    public Guid Id { get; set; }
    
    public string Name { get; set; }
    
    public string Description { get; set; }
    
    public string Type { get; set; }
}
