/*
 * Immutable record of the auto-search flag, dialog position setting and result limit shared by
 * metadata browse fields.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
  internal record BrowseMetadataSettings
  {
    public bool AutoSearch { get; init; }
    public ISetting FormPosition { get; init; }
    public int MaxResults { get; init; }
  }
}
