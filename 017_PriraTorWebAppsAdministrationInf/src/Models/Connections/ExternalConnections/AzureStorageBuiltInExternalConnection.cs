/*
 * Settings for the built-in Azure Storage connection, with fields for several ways of signing in,
 * all nullable.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections
{
    public class AzureStorageBuiltInExternalConnection : ExternalConnection, IAzureStorageExternalConnection, IBuiltInSetting
    {
        /// <summary>
        /// A free string; nothing in this class links its value to which of the other fields must
        /// be set.
        /// </summary>
        public string? AuthenticationType { get; set; }
        public string? StorageAccountName { get; set; }
        public string? StorageAccessKey { get; set; }
        public string? ConnectionString { get; set; }
        public string? ClientId { get; set; }
        public string? SasUrl { get; set; }
    }
}
