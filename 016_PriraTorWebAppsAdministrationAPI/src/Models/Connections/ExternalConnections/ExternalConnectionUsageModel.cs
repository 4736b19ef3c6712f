/*
 * Lists the places where an external connection is used. Each entry names the page type, the page
 * and the item. The response list starts empty, so a connection with no uses returns an empty
 * array rather than null.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class ExternalConnectionUsage
{
    public string PageType { get; set; }
    public string PageName { get; set; }
    
    public string Name { get; set; }
}

public class GetExternalConnectionUsageResponse
{
    public List<ExternalConnectionUsage> ExternalConnectionUses { get; set; } = new();
}
