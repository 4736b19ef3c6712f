/*
 * Immutable settings record carrying a query string, its return format and a definitive-result
 * flag.
 */
namespace PriraTor.Connectors.QuabeVex.ContentManager.Client.Actions;

internal record KfiLookupBaseQueryProviderSettings
{
    public string Query { get; init; } = null!;

    public string ReturnFormat { get; init; } = null!;

    public bool ResultReturnDefinitive { get; init; }
}
