/*
 * Settings contract exposing a single init-only DisplayAsList flag.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;

public interface IBrowseLookupSettings
{
    bool DisplayAsList { get; init; }
}
