/*
 * Holds the lookup field settings as read by LoadSettings, with the empty-result choice already
 * mapped to an enum.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions
{
    internal record ObjectLookupProviderSettings
    {
        public string LookupQuery { get; init; }
        public EmptyResultHandlingOptions EmptyResultHandling { get; init; }
        public string ReturnField { get; init; }
    }
}
