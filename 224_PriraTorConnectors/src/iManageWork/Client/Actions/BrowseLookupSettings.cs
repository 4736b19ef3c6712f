/*
 * Immutable record carrying a lookup query, a maximum result count, a return format and a root
 * folder as init-only values.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.iManageWork.Client.Actions
{
  internal record BrowseLookupSettings
  {
    public string LookupQuery { get; init; }
    public int MaxResults { get; init; }
    public string ReturnFormat { get; init; }
    public string RootFolder { get; init; }
  }
}
