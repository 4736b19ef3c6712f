/*
 * Request carrying the document path, index file path, upload fields and KfiOutputDataQuery for an
 * upload, and the result holding the mapped document references.
 */
using System.Collections.Generic;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Uploads;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal record UploadDocumentRequest : ConnectorActionRequest
    {
        public required string DocumentPath
        {
            get; init;
        }

        public required string IndexFilePath
        {
            get; init;
        }

        public required IReadOnlyList<UploadFieldInternal> UploadFields
        {
            get; init;
        }

        public required IKfiOutputDataQuery KfiOutputDataQuery
        {
            get; init;
        }
    }

    /// <summary>
    /// UploadDocumentHandler sets DocumentReferences only on success; a failed result carries an
    /// ErrorMessage instead.
    /// </summary>
    internal class UploadDocumentResult : ConnectorActionResult
    {
        public PriraTor.Core.Abstractions.Integrations.IIntegrationDocumentReferences
            DocumentReferences
        {
            get; init;
        }
    }
}
