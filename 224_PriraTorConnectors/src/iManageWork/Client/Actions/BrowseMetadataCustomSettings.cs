/*
 * Immutable record of the settings LoadSettings resolves for a custom-attribute browse: attribute
 * number, parent alias, auto search, dialog position setting and result limit.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
  internal record BrowseMetadataCustomSettings
  {
    public int CustomAttributeNumber { get; init; }

    public string ParentCustomAttributeAlias { get; init; }

    public bool AutoSearch { get; init; }
    public ISetting FormPosition { get; init; }
    public int MaxResults { get; init; }
  }
}
