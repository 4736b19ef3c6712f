/*
 * Carries the six connection setting values, all required and init-only; the factories read just
 * those their authentication method needs.
 */
namespace PriraTor.Connectors.AzureBlobStorage
{
    internal sealed class ConnectionOptions
    {
        public required string AuthenticationMethod { get; init; }

        public required string ConnectionString { get; init; }

        public required string StorageAccountName { get; init; }

        public required string AccessKey { get; init; }

        public required string ClientId { get; init; }

        public required string SasUrl { get; init; }
    }
}
