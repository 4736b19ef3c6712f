/*
 * Carries optional metadata for a document upload; every member is nullable and init-only, so
 * callers set only what they have when creating it.
 */
using PriraTor.Connectors.IxmeVex.ApiClients.Models;
using PriraTor.Connectors.Sdk.Service.Actions;

namespace PriraTor.Connectors.IxmeVex.Common
{
    public record DocumentUploadFields
    {
        public Guid? ContainerId { get; init; }

        public string? Name { get; init; }

        public string? Description { get; init; }

        public string? FolderPath { get; init; }

        public List<string>? Labels { get; init; }

        public Dictionary<string, string>? Properties { get; init; }

        public List<CloudDocumentNoteData>? Notes { get; init; }


    }
}
