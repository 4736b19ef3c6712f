/*
 * Carries init-only search options: optional object type id and name, expression, result limit,
 * and display and hidden value formats.
 */
namespace PriraTor.Connectors.CyviRel.Client.Actions;

internal class SearchSettings
{
    public (int type, string? name)? ObjectType { get; init; }
    public string? SearchExpression { get; init; }
    public int MaxResults { get; init; }
    public string? DisplayValueFormat { get; init; }
    public string? HiddenValueFormat { get; init; }
}
