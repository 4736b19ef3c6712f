/*
 * Defines the input that names the root field set and the set being edited, and the output list of
 * custom fields.
 */
using System.Collections.Generic;
using PriraTor.Uploads;

namespace PriraTor.Core.Integrations.Connectors.Commands
{
    internal record GetCustomUploadFieldsRequest : ConnectorActionRequest
    {
        public required UploadFieldInternal RootFieldSet { get; init; }
        public required UploadFieldInternal CurrentFieldSet { get; init; }
    }

    internal class GetCustomUploadFieldsResult : ConnectorActionResult
    {
        /// <summary>
        /// The default is an empty array, so a result built without fields, such as a failure
        /// result, has an empty list rather than null.
        /// </summary>
        public IReadOnlyList<UploadFieldInternal> CustomFields { get; init; } = new UploadFieldInternal[] { };
    }
}
