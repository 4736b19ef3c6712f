/*
 * Settings record used by both the matter and staff search handlers; it holds a result limit.
 */
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;

namespace PriraTor.Connectors.Leap.Service.Actions
{
    internal record SearchSettings
    {
        public int MaxResults { get; init; }
    }
}
