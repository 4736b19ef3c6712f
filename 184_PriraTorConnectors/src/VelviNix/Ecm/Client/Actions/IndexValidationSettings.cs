/*
 * Settings read by IndexValidation: the lookup query text and how its results decide validity.
 */
namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

public record IndexValidationSettings
{
    public string LookupQuery { get; init; }

    public IndexValidationModes ValidationMode { get; init; }
}
