/*
 * Holds one search condition made of a searchable field, an operator and a text value.
 */
namespace PriraTor.Connectors.TalnoRel.UI.Search;

public record FieldSearchCondition {

    public required SearchableField Field { get; init; }
    
    public required SearchOperator Operator { get; init; }

    public required string Value { get; init; }

}
