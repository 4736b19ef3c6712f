namespace PriraTor.ObjectiveEcmApi.Models;

/// <summary>A search expression: a condition or a conjunction of expressions.</summary>
public interface IExpression
{
}
