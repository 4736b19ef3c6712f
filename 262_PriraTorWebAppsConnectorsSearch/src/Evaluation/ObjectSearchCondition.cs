/*
 * Evaluates one leaf condition against an entity by reading the named field and comparing it with
 * the condition's text value. The text is parsed lazily, on the first entity whose field is
 * non-null. That value's runtime type picks Guid, bool, numeric, DateTime or string parsing, and
 * the resulting comparator is cached for later calls. GenerateComparator builds the closure that
 * applies the operator. Bool supports only equality, string uses case-insensitive current-culture
 * text operations, and the other types use Equals and CompareTo.
 */
using System;
using PriraTor.WebApps.Connectors.Common;
using PriraTor.WebApps.Connectors.Search.Parsing;

namespace PriraTor.WebApps.Connectors.Search.Evaluation
{
  public class ObjectSearchCondition<TEntity> : ISearchExpression<TEntity>
  {
    private readonly InstancePropertyReader _propertyReader;
    /// <summary>
    /// Comparator built on the first call that sees a non-null value. While it stays null, each
    /// call tries the parse again and returns false.
    /// </summary>
    private Func<object, bool> _evaluate;
    private readonly SearchCondition _searchCondition;

    public ObjectSearchCondition(SearchCondition search_condition)
    {
      _searchCondition = search_condition;
      _propertyReader = new InstancePropertyReader(search_condition.Field);
    }

    public bool Evaluate(TEntity entity)
    {
      var value = _propertyReader.ReadValue(entity);

      // A null field value never matches, even under NotEquals, and does not trigger building the
      // comparator.
      if (value == null)
      {
        return false;
      }

      if (_evaluate == null)
      {
        // The runtime type of the first non-null value fixes the parsing for this instance, and
        // later entities reuse the result.
        var type = value.GetType();

        // Each branch matches the value's exact runtime type, so an int field parses the text as
        // int and skips the long branch. If that parse fails, no later branch matches either: an
        // int field with text 3.5 ends with no comparator.
        if (type.IsAssignableFrom(typeof(Guid)) &&
            Guid.TryParse(_searchCondition.Value, out var guid))
        {
          _evaluate = GenerateComparator(_searchCondition.Operator, guid);
        }
        else if (type.IsAssignableFrom(typeof(bool)) &&
                 bool.TryParse(_searchCondition.Value, out var boolean_value))
        {
          _evaluate = GenerateComparator(_searchCondition.Operator, boolean_value);
        }
        else if (type.IsAssignableFrom(typeof(int)) &&
                 int.TryParse(_searchCondition.Value, out var int_value))
        {
          _evaluate = GenerateComparator(_searchCondition.Operator, int_value);
        }
        else if (type.IsAssignableFrom(typeof(long)) &&
                 long.TryParse(_searchCondition.Value, out var long_value))
        {
          _evaluate = GenerateComparator(_searchCondition.Operator, long_value);
        }
        else if (type.IsAssignableFrom(typeof(decimal)) &&
                 decimal.TryParse(_searchCondition.Value, out var decimal_value))
        {
          _evaluate = GenerateComparator(_searchCondition.Operator, decimal_value);
        }
        else if (type.IsAssignableFrom(typeof(float)) &&
                 float.TryParse(_searchCondition.Value, out var float_value))
        {
          _evaluate = GenerateComparator(_searchCondition.Operator, float_value);
        }
        else if (type.IsAssignableFrom(typeof(double)) &&
                 double.TryParse(_searchCondition.Value, out var double_value))
        {
          _evaluate = GenerateComparator(_searchCondition.Operator, double_value);
        }
        else if (type.IsAssignableFrom(typeof(DateTime)) &&
                 DateTime.TryParse(_searchCondition.Value, out var date_time))
        {
          _evaluate = GenerateComparator(_searchCondition.Operator, date_time);
        }
        else if (type.IsAssignableFrom(typeof(string)) &&
                 !string.IsNullOrEmpty(_searchCondition.Value))
        {
          _evaluate = GenerateComparator(_searchCondition.Operator, _searchCondition.Value);
        }
      }

      // Without a comparator, for example when the text did not parse, the condition is false.
      return _evaluate != null && _evaluate(value);
    }

    /// <summary>
    /// Builds a closure over the parsed target compare_to, where v is the entity's boxed field
    /// value. Each comparison reads as "field operator target".
    /// </summary>
    private static Func<object, bool> GenerateComparator<T>(SearchConditionOperator operator_types, T compare_to)
      where T : IComparable, IComparable<T>
    {
      var type = typeof(T);

      // Booleans only support equality, so any other operator falls to the Equals default.
      if (type.IsAssignableFrom(typeof(bool)))
      {
        switch (operator_types)
        {
          case SearchConditionOperator.NotEquals:
            return v => !compare_to.Equals(v);
          case SearchConditionOperator.Equals:
          default:
            return v => compare_to.Equals(v);
        }
      }

      // Text operators ignore case and use the current culture.
      if (type.IsAssignableFrom(typeof(string)))
      {
        switch (operator_types)
        {
          case SearchConditionOperator.NotEquals:
            return v => !(v as string).Equals(compare_to as string, StringComparison.CurrentCultureIgnoreCase);
          case SearchConditionOperator.StartsWith:
            return v => (v as string).StartsWith(compare_to as string, StringComparison.CurrentCultureIgnoreCase);
          case SearchConditionOperator.EndsWith:
            return v => (v as string).EndsWith(compare_to as string, StringComparison.CurrentCultureIgnoreCase);
          case SearchConditionOperator.Contains:
            return v => (v as string).IndexOf(compare_to as string, StringComparison.CurrentCultureIgnoreCase) >= 0;
          case SearchConditionOperator.LessThan:
            // A positive Compare(target, field) means the field sorts before the target: field
            // "apple" against target "banana" is LessThan.
            return v => string.Compare(compare_to as string, v as string, StringComparison.CurrentCultureIgnoreCase) > 0;
          case SearchConditionOperator.LessThanOrEquals:
            return v => string.Compare(compare_to as string, v as string, StringComparison.CurrentCultureIgnoreCase) >= 0;
          case SearchConditionOperator.GreaterThan:
            return v => string.Compare(compare_to as string, v as string, StringComparison.CurrentCultureIgnoreCase) < 0;
          case SearchConditionOperator.GreaterThanOrEquals:
            return v => string.Compare(compare_to as string, v as string, StringComparison.CurrentCultureIgnoreCase) <= 0;
          case SearchConditionOperator.Equals:
          default:
            return v => (v as string).Equals(compare_to as string, StringComparison.CurrentCultureIgnoreCase);
        }
      }

      // Handles Guid, numeric and DateTime targets. Contains, StartsWith and EndsWith fall to
      // equality here.
      switch (operator_types)
      {
        case SearchConditionOperator.NotEquals:
          return v => !compare_to.Equals(v);
        case SearchConditionOperator.LessThan:
          // A positive compare_to.CompareTo(v) means the field is below the target: with target 30
          // and field 25 the result is positive, so 25 LessThan 30 is true.
          return v => compare_to.CompareTo(v) > 0;
        case SearchConditionOperator.LessThanOrEquals:
          return v => compare_to.CompareTo(v) >= 0;
        case SearchConditionOperator.GreaterThan:
          return v => compare_to.CompareTo(v) < 0;
        case SearchConditionOperator.GreaterThanOrEquals:
          return v => compare_to.CompareTo(v) <= 0;
        case SearchConditionOperator.Equals:
        default:
          return v => compare_to.Equals(v);
      }
    }
  }
}
