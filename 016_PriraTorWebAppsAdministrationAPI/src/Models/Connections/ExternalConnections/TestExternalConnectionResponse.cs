/*
 * Result of testing an external connection: a success flag and the response text.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class TestExternalConnectionResponse
{
    public bool Success { get; set; } 
    public string Response { get; set; } 
}
