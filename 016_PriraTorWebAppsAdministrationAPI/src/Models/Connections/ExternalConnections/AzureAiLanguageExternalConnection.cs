/*
 * Azure AI Language connection that carries its own endpoint and API key. Its TypeId is the
 * discriminator value the base class maps to this type.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class AzureAiLanguageExternalConnection : ExternalConnection
{
    public const string TypeId = "ExternalConnection.AzureAiLanguage";

    public string Endpoint { get; set; }
    
    public string ApiKey { get; set; }
}
