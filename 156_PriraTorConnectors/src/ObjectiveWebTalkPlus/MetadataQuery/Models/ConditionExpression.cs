/*
 * Holds one parsed field, operator and value triple exactly as typed, before any IDs are resolved.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;

public class ConditionExpression : IQueryExpression
{
    public string Field { get; set; }
    public string Operator { get; set; }
    public string Value { get; set; }

    public ConditionExpression()
    {
    }
}
