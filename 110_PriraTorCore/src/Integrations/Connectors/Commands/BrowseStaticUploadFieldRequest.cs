/*
 * Carries a static-field browse: the whole field tree, the set being edited within it, and the
 * field's name and current value.
 */
using PriraTor.Uploads;

namespace PriraTor.Core.Integrations.Connectors.Commands;

internal record BrowseStaticUploadFieldRequest : ConnectorActionRequest
{
    public required UploadFieldInternal RootFieldSet { get; init; }
    public required UploadFieldInternal CurrentFieldSet { get; init; }
    public required string FieldName { get; init; }
    public required string CurrentValue { get; init; }
}
