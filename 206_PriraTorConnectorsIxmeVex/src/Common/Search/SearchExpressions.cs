/*
 * Builds nested boolean filters out of search objects and evaluates them against one item. Each
 * And or Or expression stores its children and sets its `Evaluator` to a static `Evaluate` that
 * calls each child's `Evaluator` in turn. Children can be further And/Or expressions or
 * `SearchStatement` leaves, so a whole tree evaluates recursively from its root.
 */
namespace PriraTor.Connectors.IxmeVex.Common.Search;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Collection of expressions
/// </summary>
public abstract class SearchExpression<T> : SearchObject, IEnumerable<T> where T : SearchObject
{
    /// <summary>
    /// Child objects in constructor order; enumeration walks this array, so it must be set before
    /// the expression is enumerated.
    /// </summary>
    protected T[]? _internal;

    public IEnumerator<T> GetEnumerator()
    {
        return ((IEnumerable<T>)_internal!).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _internal!.GetEnumerator();
    }
}

/// <summary>
/// AndSearchExpression
/// </summary>
public class AndSearchExpression : SearchExpression
{
    public AndSearchExpression(params SearchObject[] objects)
    {
        _internal = objects;

        // The lambda captures `this`, so calling `Evaluator` always evaluates this instance's
        // current children.
        Evaluator = (x) => Evaluate(this, x);
    }

    /// <summary>
    /// Stops at the first false child. A child matching none of the three cases leaves the result
    /// unchanged, and an empty expression returns true.
    /// </summary>
    public static bool Evaluate(AndSearchExpression expression, object evaluation_item)
    {
        bool ret = true;
        foreach (var ele in expression)
        {
            switch (ele)
            {
                case AndSearchExpression and_search_expression:
                    ret &= and_search_expression.Evaluator(evaluation_item);
                    break;
                case OrSearchExpression search_expression:
                    ret &= search_expression.Evaluator(evaluation_item);
                    break;
                case SearchStatement search_statement:
                    ret &= search_statement.Evaluator(evaluation_item);
                    break;
            }

            // The AND logic is that, if any expression is false, stop and return false
            if (!ret)
                return false;
        }
        return ret;
    }
}

/// <summary>
/// OrSearchExpression
/// </summary>
public class OrSearchExpression : SearchExpression
{
    public OrSearchExpression(params SearchObject[] objects)
    {
        _internal = objects;

        Evaluator = (x) => Evaluate(this, x);
    }

    /// <summary>
    /// Stops at the first true child. Unmatched child types are skipped, and an empty expression
    /// returns false; for example, children evaluating to false, true, false return true after the
    /// second child.
    /// </summary>
    public static bool Evaluate(OrSearchExpression expression, object evaluation_item)
    {
        bool ret = false;
        foreach (var ele in expression)
        {
            switch (ele)
            {
                case AndSearchExpression and_search_expression:
                    ret |= and_search_expression.Evaluator(evaluation_item);
                    break;
                case OrSearchExpression search_expression:
                    ret |= search_expression.Evaluator(evaluation_item);
                    break;
                case SearchStatement search_statement:
                    ret |= search_statement.Evaluator(evaluation_item);
                    break;
            }

            // The OR logic is that, if any expression is true, stop and return true
            if (ret)
                return ret;
        }
        return ret;
    }
}
