/*
 * Azure Storage connection with several credential forms: an account name and access key, a
 * connection string, a client id or a SAS URL, plus an authentication type string. Every field may
 * be null.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class AzureStorageExternalConnection : ExternalConnection
{
    public const string TypeId = "ExternalConnection.AzureStorage";

    public string? AuthenticationType { get; set; }
    
    public string? StorageAccountName { get; set; }
    
    public string? StorageAccessKey { get; set; }

    public string? ConnectionString { get; set; }
    public string? ClientId { get; set; }
    public string? SasUrl { get; set; }
}
