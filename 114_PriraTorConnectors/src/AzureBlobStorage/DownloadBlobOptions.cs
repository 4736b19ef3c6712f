/*
 * Groups, as required init-only values, two glob matchers, a count limit and a folder path for
 * blob download.
 */
namespace PriraTor.Connectors.AzureBlobStorage
{
    internal class DownloadBlobOptions
    {
        public required GlobMatcher DownloadMatcher { get; init; }

        public required int DownloadCountLimit { get; init; }

        public required GlobMatcher DeleteMatcher { get; init; }

        public required string DownloadFolder { get; init; }
    }
}
