/*
 * Declares the client action kinds and the serializable per-action metadata held in a connector's
 * manifest entry.
 */
using System;

namespace PriraTor.Connectors.Manifest.Client
{
    [Serializable]
    public enum ClientActionTypes
    {
        /// <summary>
        /// Implicit values run from JobImportDocument = 0 to DataSourceLookup = 9.
        /// </summary>
        JobImportDocument,
        JobBulkImportDocuments,
        JobOutputDocument,
        KfiBrowse,
        KfiValidation,
        RoutingBulkImportDocuments,
        RoutingOutputDocument,
        TableQuery,
        UploadDocument,
        DataSourceLookup,

        // Other names Core's connector code uses for kinds above.
        JobImportDocuments = JobBulkImportDocuments,
        Validation = KfiValidation,
        RoutingImportDocuments = RoutingBulkImportDocuments,
        Upload = UploadDocument,
    }

    public interface IClientActionInfo
    {
        string Id { get; }
        string DisplayName { get; }
        string Description { get; }
        ClientActionTypes ActionType { get; }
    }

    [Serializable]
    public class ClientActionInfo : IClientActionInfo
    {
        public required string Id { get; init; }
        public required string DisplayName { get; init; }
        public required string Description { get; init; }
        public required ClientActionTypes ActionType { get; init; }

        /// <summary>
        /// A shallow copy is enough because every member is a string or an enum.
        /// </summary>
        public ClientActionInfo DeepClone()
        {
            return (ClientActionInfo)MemberwiseClone();
        }
    }
}
