/*
 * Azure Storage connection settings. AuthenticationType decides which fields the blob client
 * factory reads: access key, connection string, managed identity client id or SAS URL.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

public class AzureStorageExternalConnection : ExternalConnection, IAzureStorageExternalConnection
{
    public string AuthenticationType { get; set; }
    public string StorageAccountName { get; set; }
    public string StorageAccessKey { get; set; }
    public string ConnectionString { get; set; }
    public string ClientId { get; set; }
    public string SasUrl { get; set; }
}
