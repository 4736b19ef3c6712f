/*
 * Declares the service action kinds and the serializable per-action metadata in a service
 * connector's manifest entry.
 */
using System;

namespace PriraTor.Connectors.Manifest.Service
{
    [Serializable]
    public enum ServiceActionTypes
    {
        DownloadDocument,
        LookupValues,
        BrowseNodes,
        SearchNodes,
        UploadDocument
    }

    public interface IServiceActionInfo
    {
        string Id { get; }
        string DisplayName { get; }
        string Description { get; }
        ServiceActionTypes ActionType { get; }
    }

    [Serializable]
    public class ServiceActionInfo : IServiceActionInfo
    {
        public required string Id { get; init; }
        public required string DisplayName { get; init; }
        public required string Description { get; init; }
        public required ServiceActionTypes ActionType { get; init; }

        /// <summary>
        /// A shallow copy suffices because the members are strings and an enum.
        /// </summary>
        public ServiceActionInfo DeepClone()
        {
            return (ServiceActionInfo)MemberwiseClone();
        }
    }
}
