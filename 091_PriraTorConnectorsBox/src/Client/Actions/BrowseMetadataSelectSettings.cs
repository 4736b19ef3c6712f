/*
 * Init-only record grouping a form position setting with a metadata type name and an attribute
 * name.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Box.Client.Actions;

internal record BrowseMetadataSelectSettings
{
    public ISetting FormPosition { get; init; }

    public string MetadataType { get; init; }

    public string AttributeName { get; init; }
}
