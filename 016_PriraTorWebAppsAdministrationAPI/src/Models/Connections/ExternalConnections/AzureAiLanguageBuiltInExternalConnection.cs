/*
 * Built-in Azure AI Language connection that adds only its type id and has no endpoint or key
 * fields.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class AzureAiLanguageBuiltInExternalConnection : ExternalConnection
{
    public const string TypeId = "ExternalConnection.AzureAiLanguageBuiltIn";
}
