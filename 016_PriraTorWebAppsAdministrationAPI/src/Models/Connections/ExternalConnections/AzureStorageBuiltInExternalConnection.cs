/*
 * Built-in Azure Storage connection that adds only its type id and has no credential fields.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class AzureStorageBuiltInExternalConnection : ExternalConnection
{
    public const string TypeId = "ExternalConnection.AzureStorageBuiltIn";
}
