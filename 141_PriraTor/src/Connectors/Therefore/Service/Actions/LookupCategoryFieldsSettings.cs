/*
 * Holds the parsed inputs that choose which definition's fields are listed.
 */
namespace PriraTor.Connectors.Therefore.Service.Actions
{
    internal record LookupCategoryFieldsSettings
    {
        public string? Category { get; init; }

        public int? CaseDefintionNo { get; init; }
    }
}
