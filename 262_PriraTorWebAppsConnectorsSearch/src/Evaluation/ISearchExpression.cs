/*
 * Contract for any evaluable search node: decides whether one entity matches.
 */
namespace PriraTor.WebApps.Connectors.Search.Evaluation
{
  public interface ISearchExpression<in TEntity>
  {
    bool Evaluate(TEntity entity);
  }
}
