/*
 * Joins child expressions with one logical operator; children stay in their parsed order.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;

public class ConjunctionExpression : IQueryExpression
{
    public LogicalOperator Conjunction { get; set; }
    public List<IQueryExpression> Expressions { get; set; }

    public ConjunctionExpression()
    {
    }
}
