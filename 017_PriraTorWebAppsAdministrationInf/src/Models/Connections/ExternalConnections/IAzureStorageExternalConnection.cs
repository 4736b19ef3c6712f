/*
 * Azure Storage contract used by the blob client factory; AuthenticationType decides which of the
 * credential fields are read.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

public interface IAzureStorageExternalConnection
{
    Guid Id { get; set; }
    string AuthenticationType { get; set; }
    string StorageAccountName { get; set; }
    string StorageAccessKey { get; set; }
    string ConnectionString { get; set; }
    string ClientId { get; set; }
    string SasUrl { get; set; }
}
