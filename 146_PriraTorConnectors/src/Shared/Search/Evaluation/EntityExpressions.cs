using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Search.Parsing;

namespace PriraTor.Connectors.Shared.Search.Evaluation;

/// <summary>
/// An expression that can be evaluated.
/// </summary>
internal interface ISearchExpression<TEntity>
{
    bool Evaluate(TEntity entity);
}

/// <summary>
/// A source of query parsing generation for conditions.
/// </summary>
internal interface ISearchExpressionConditionFactory<TEntity>
{
    ISearchExpression<TEntity> Create(SearchCondition search_condition);
}

/// <summary>
/// A grouping expression that contains multiple search expression elements related by an AND or OR statement
/// </summary>
internal abstract class GroupingExpression<TEntity>(IReadOnlyList<ISearchExpression<TEntity>> elements) : ISearchExpression<TEntity>
{
    /// <summary>
    /// Children are evaluated in list order.
    /// </summary>
    public IReadOnlyList<ISearchExpression<TEntity>> Elements { get; } = elements;

    public abstract bool Evaluate(TEntity entity);
}

/// <summary>
/// A factory to build descendant comparisons.
/// </summary>
internal class ObjectConditionFactory<TEntity> : ISearchExpressionConditionFactory<TEntity>
{
    public ISearchExpression<TEntity> Create(SearchCondition search_condition)
    {
        return new ObjectSearchCondition<TEntity>(search_condition);
    }
}

/// <summary>
/// A search expression that can compare properties of an entity to shallowly find objects.
/// Can be extended with an alternate factory to compare against a database.
/// </summary>
internal class ObjectSearchCondition<TEntity> : ISearchExpression<TEntity>
{
    private readonly InstancePropertyReader _propertyReader;

    /// <summary>
    /// Evaluate on the first successful value determination then reuse on any following evaluation calls.
    /// </summary>
    private Func<object, bool>? _evaluate;

    private readonly SearchCondition _searchCondition;

    /// <summary>
    /// Initialise the condition search.
    /// </summary>
    public ObjectSearchCondition(SearchCondition search_condition)
    {
        _searchCondition = search_condition;

        // Reads Field from each entity; the condition is built once and reused for every entity.
        _propertyReader = new InstancePropertyReader(search_condition.Field);
    }

    /// <summary>
    /// Evaluate the instance value query for the set condition.
    /// </summary>
    /// <returns>true - if the instance passes the query test, false if it does not successfully match.</returns>
    public bool Evaluate(TEntity entity)
    {
        // A null value never matches, even for neq.
        var current_value = _propertyReader.ReadValue(entity!);

        if (current_value == null)
        {
            return false;
        }

        // The comparator is fixed by the first non-null value it sees; later entities with a
        // different runtime type of value are compared with that same comparator.
        if (_evaluate is null)
        {
            var current_type = current_value.GetType();

            // The order of checks matters: a value that parses as several types takes the first
            // matching branch for the property's runtime type.
            if (current_type.IsAssignableFrom(typeof(Guid)) && Guid.TryParse(_searchCondition.Value, out var value))
            {
                _evaluate = GenerateComparator(_searchCondition.Operator, value);
            }
            else if (current_type.IsAssignableFrom(typeof(bool)) && bool.TryParse(_searchCondition.Value, out var value1))
            {
                _evaluate = GenerateComparator(_searchCondition.Operator, value1);
            }
            else if (current_type.IsAssignableFrom(typeof(int)) && int.TryParse(_searchCondition.Value, out var value2))
            {
                _evaluate = GenerateComparator(_searchCondition.Operator, value2);
            }
            else if (current_type.IsAssignableFrom(typeof(long)) && long.TryParse(_searchCondition.Value, out var value3))
            {
                _evaluate = GenerateComparator(_searchCondition.Operator, value3);
            }
            else if (current_type.IsAssignableFrom(typeof(decimal)) && decimal.TryParse(_searchCondition.Value, out var value4))
            {
                _evaluate = GenerateComparator(_searchCondition.Operator, value4);
            }
            else if (current_type.IsAssignableFrom(typeof(float)) && float.TryParse(_searchCondition.Value, out var value5))
            {
                _evaluate = GenerateComparator(_searchCondition.Operator, value5);
            }
            else if (current_type.IsAssignableFrom(typeof(double)) && double.TryParse(_searchCondition.Value, out var value6))
            {
                _evaluate = GenerateComparator(_searchCondition.Operator, value6);
            }
            else if (current_type.IsAssignableFrom(typeof(DateTime)) && DateTime.TryParse(_searchCondition.Value, out var value7))
            {
                _evaluate = GenerateComparator(_searchCondition.Operator, value7);
            }
            else if (current_type.IsAssignableFrom(typeof(string)))
            {
                // An empty search value never builds a string comparator, so such a condition
                // matches nothing.
                if (!string.IsNullOrEmpty(_searchCondition.Value))
                {
                    _evaluate = GenerateComparator(_searchCondition.Operator, _searchCondition.Value);
                }
            }
        }

        // Also reached when the value does not parse as the property's type, e.g. "abc" against an
        // int, which makes the condition false; with no comparator stored, the next entity tries
        // again.
        if (_evaluate is null)
        {
            return false;
        }

        return _evaluate(current_value);
    }

    /// <summary>
    /// Build a comparator function for a specific type based on the passed in operator.
    /// </summary>
    private static Func<object, bool> GenerateComparator<T>(SearchConditionOperator operator_types, T compare_to) where T : IComparable, IComparable<T>
    {
        var base_type = typeof(T);

        // Comparisons put compare_to first, so signs are reversed: for lt, Compare("m", "a") > 0
        // means the value "a" is less than the search value "m".
        if (base_type.IsAssignableFrom(typeof(string)))
        {
            return operator_types switch
            {
                SearchConditionOperator.NotEquals => v => !(v as string)!.Equals(compare_to as string, StringComparison.CurrentCultureIgnoreCase),
                SearchConditionOperator.LessThan => v => string.Compare(compare_to as string, v as string, StringComparison.CurrentCultureIgnoreCase) > 0,
                SearchConditionOperator.LessThanOrEquals => v => string.Compare(compare_to as string, v as string, StringComparison.CurrentCultureIgnoreCase) >= 0,
                SearchConditionOperator.GreaterThan => v => string.Compare(compare_to as string, v as string, StringComparison.CurrentCultureIgnoreCase) < 0,
                SearchConditionOperator.GreaterThanOrEquals => v => string.Compare(compare_to as string, v as string, StringComparison.CurrentCultureIgnoreCase) <= 0,
                SearchConditionOperator.Contains => v => (v as string)!.IndexOf((compare_to as string)!, StringComparison.CurrentCultureIgnoreCase) >= 0,
                SearchConditionOperator.StartsWith => v => (v as string)!.StartsWith(compare_to as string ?? "", StringComparison.CurrentCultureIgnoreCase),
                SearchConditionOperator.EndsWith => v => (v as string)!.EndsWith(compare_to as string ?? "", StringComparison.CurrentCultureIgnoreCase),
                _ => v => (v as string)!.Equals(compare_to as string, StringComparison.CurrentCultureIgnoreCase),
            };
        }

        // Booleans support only eq and neq; any other operator is treated as eq.
        if (base_type.IsAssignableFrom(typeof(bool)))
        {
            return operator_types switch
            {
                SearchConditionOperator.NotEquals => v => !compare_to.Equals(v),
                _ => v => compare_to.Equals(v),
            };
        }

        // Contains, startswith and endswith have no numeric form and fall to equality here.
        return operator_types switch
        {
            SearchConditionOperator.NotEquals => v => !compare_to.Equals(v),
            SearchConditionOperator.LessThan => v => compare_to.CompareTo(v) > 0,
            SearchConditionOperator.LessThanOrEquals => v => compare_to.CompareTo(v) >= 0,
            SearchConditionOperator.GreaterThan => v => compare_to.CompareTo(v) < 0,
            SearchConditionOperator.GreaterThanOrEquals => v => compare_to.CompareTo(v) <= 0,
            _ => v => compare_to.Equals(v),
        };
    }
}

/// <summary>
/// An Or switch that evaluates to true if any of it's child elements evaluate to true.
/// </summary>
internal class OrExpression<TEntity>(IReadOnlyList<ISearchExpression<TEntity>> elements) : GroupingExpression<TEntity>(elements)
{
    /// <summary>
    /// Stops at the first child that returns true, and is false for an empty list.
    /// </summary>
    public override bool Evaluate(TEntity entity) => Elements.Any(e => e.Evaluate(entity));
}
