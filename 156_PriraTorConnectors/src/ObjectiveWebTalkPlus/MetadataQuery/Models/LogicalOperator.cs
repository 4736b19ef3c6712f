/*
 * The two operators that can join conditions in a metadata query.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;

public enum LogicalOperator
{
    And,
    Or
}
