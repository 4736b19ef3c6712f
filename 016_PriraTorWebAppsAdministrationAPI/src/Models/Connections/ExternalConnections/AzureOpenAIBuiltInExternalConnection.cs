/*
 * Built-in Azure OpenAI connection that adds only its type id and has no endpoint or key fields.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class AzureOpenAIBuiltInExternalConnection : ExternalConnection
{
    public const string TypeId = "ExternalConnection.AzureOpenAIBuiltIn";
}
