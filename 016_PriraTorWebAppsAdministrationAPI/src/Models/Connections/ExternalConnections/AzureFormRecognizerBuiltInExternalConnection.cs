/*
 * Built-in Azure Form Recognizer connection that adds only its type id and has no endpoint or key
 * fields.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class AzureFormRecognizerBuiltInExternalConnection : ExternalConnection
{
    public const string TypeId = "ExternalConnection.AzureFormRecognizerBuiltIn";
}
