/*
 * Holds a lookup field's loaded settings: the form position setting and the display-as-list flag.
 */
using PriraTor.Connectors.Sdk.Client;
using System.Net.Http;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;
public record BrowseLookupSettings : IBrowseLookupSettings
{
    public ISetting FormPosition { get; init; }
    public bool DisplayAsList { get; init; }
}
