/*
 * Holds the lookup options read by BrowseLookupUsers.LoadSettings: FormPosition as the raw
 * setting, and the two check boxes as booleans.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions
{
    public record BrowseLookupUsersSettings : IBrowseLookupSettings
    {
        public ISetting FormPosition { get; init; }
        public bool DisplayAsList { get; init; }
        public bool MultiSelect { get; init; }
    }
}
