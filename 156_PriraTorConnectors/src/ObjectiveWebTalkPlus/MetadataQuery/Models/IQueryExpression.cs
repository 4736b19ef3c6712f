namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Models;

/// <summary>A parsed metadata query: a condition or a conjunction of expressions.</summary>
public interface IQueryExpression
{
}
