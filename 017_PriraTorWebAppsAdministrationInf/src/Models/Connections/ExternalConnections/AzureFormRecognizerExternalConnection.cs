/*
 * Endpoint and key for an Azure Form Recognizer connection, the variant without the
 * IBuiltInSetting marker.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections
{
    public class AzureFormRecognizerExternalConnection : ExternalConnection, IAzureFormRecognizerExternalConnection
    {
        public string Endpoint { get; set; }
        public string ApiKey { get; set; }
    }
}
