/*
 * Decides whether an object matches a statement by reading the property named by Field through
 * reflection and comparing it with Value. On the first evaluation, Evaluate takes the type of that
 * property on the item's runtime type, parses Value into it and caches a comparator built from a
 * property lookup and an operator function; later calls reuse it for any item. If Value cannot be
 * parsed, nothing is cached and the item does not match.
 */
using System;
using System.Linq;
using System.Reflection;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Common.Search;

public partial class SearchStatement
{
    /// <summary>
    /// Cached comparator; stays null until Value parses for the property's type, so a failed parse
    /// is tried again on every call.
    /// </summary>
    private Func<object, bool>? _evaluate;

    public static bool Evaluate(SearchStatement statement, object evaluation_item)
    {
        if (statement._evaluate is null)
        {
            // A null item, or one with no property of that name, gives no type and therefore no
            // match.
            var evaluation_type = evaluation_item?.GetType()
                                                .GetProperty(statement.Field)
                                                ?.PropertyType;
            if (evaluation_type == null)
            {
                return false;
            }
            else if (evaluation_type.IsAssignableFrom(typeof(Guid)))
            {
                if (Guid.TryParse(statement.Value, out Guid value))
                {
                    statement._evaluate = GenerateModelComparator<Guid>(statement.Field, statement.Comparison, value);
                }
            }
            else if (evaluation_type.IsAssignableFrom(typeof(bool)))
            {
                if (bool.TryParse(statement.Value, out bool value))
                {
                    statement._evaluate = GenerateModelComparator<bool>(statement.Field, statement.Comparison, value);
                }
            }
            else if (evaluation_type.IsAssignableFrom(typeof(int)))
            {
                if (int.TryParse(statement.Value, out int value))
                {
                    statement._evaluate = GenerateModelComparator<int>(statement.Field, statement.Comparison, value);
                }
            }
            else if (evaluation_type.IsAssignableFrom(typeof(long)))
            {
                if (long.TryParse(statement.Value, out long value))
                {
                    statement._evaluate = GenerateModelComparator<long>(statement.Field, statement.Comparison, value);
                }
            }
            else if (evaluation_type.IsAssignableFrom(typeof(decimal)))
            {
                // decimal and float parsing follows the current culture, so '1,5' and '1.5' can
                // read differently on differently configured machines.
                if (decimal.TryParse(statement.Value, out decimal value))
                {
                    statement._evaluate = GenerateModelComparator<decimal>(statement.Field, statement.Comparison, value);
                }
            }
            else if (evaluation_type.IsAssignableFrom(typeof(float)))
            {
                if (float.TryParse(statement.Value, out float value))
                {
                    statement._evaluate = GenerateModelComparator<float>(statement.Field, statement.Comparison, value);
                }
            }
            else if (evaluation_type.IsAssignableFrom(typeof(string)) && !string.IsNullOrEmpty(statement.Value))
            {
                string value = statement.Value;
                statement._evaluate = GenerateModelComparator<string>(statement.Field, statement.Comparison, value);
            }
        }

        return statement._evaluate != null && statement._evaluate(evaluation_item);
    }

    private static string VerifyField(string field)
    {
        if (typeof(object).GetProperties()
                          .Any(x => x.Name == field))
        {
            return field;
        }

        throw new ArgumentException($"'{field}' is not a valid search field");
    }

    /// <summary>
    /// Joins a property lookup with an operator function; the parsed value is captured once and is
    /// the right-hand side of every comparison.
    /// </summary>
    private static Func<object, bool> GenerateModelComparator<TArg>(string field, SearchOperatorTypes comparison, TArg value)
        where TArg : IComparable, IComparable<TArg>
    {
        var comp = GenerateComparator<TArg>(comparison);
        var get_field_value = GenerateFieldLookup<TArg>(field);

        return x => comp(get_field_value(x), value);
    }

    /// <summary>
    /// Booleans support only Equals and NotEquals and strings have no ordering operators; any
    /// operator a type does not list falls back to Equals. A null string property fails every
    /// string operator except NotEquals.
    /// </summary>
    private static Func<TArg, TArg, bool> GenerateComparator<TArg>(SearchOperatorTypes operator_types) where TArg : IComparable, IComparable<TArg>
    {
        var type = typeof(TArg);
        if (type.IsAssignableFrom(typeof(bool)))
        {
            return operator_types switch
            {
                SearchOperatorTypes.Equals => (x, y) => x.Equals(y),
                SearchOperatorTypes.NotEquals => (x, y) => !x.Equals(y),
                _ => (x, y) => x.Equals(y),
            };
        }
        else if (type.IsAssignableFrom(typeof(string)))
        {
            // String comparisons ignore case using the invariant culture; operators with no case
            // listed here mean Equals.
            return operator_types switch
            {
                SearchOperatorTypes.Equals => (x, y) => ((x as string)?.Equals(y as string, StringComparison.InvariantCultureIgnoreCase)) ?? false,
                SearchOperatorTypes.NotEquals => (x, y) => !(((x as string)?.Equals(y as string, StringComparison.InvariantCultureIgnoreCase)) ?? false),
                SearchOperatorTypes.Contains => (x, y) => ((x as string)?.IndexOf(y as string, StringComparison.InvariantCultureIgnoreCase) >= 0),
                SearchOperatorTypes.StartsWith => (x, y) => ((x as string)?.StartsWith(y as string, StringComparison.InvariantCultureIgnoreCase)) ?? false,
                SearchOperatorTypes.EndsWith => (x, y) => ((x as string)?.EndsWith(y as string, StringComparison.InvariantCultureIgnoreCase)) ?? false,
                _ => (x, y) => ((x as string)?.Equals(y as string, StringComparison.InvariantCultureIgnoreCase)) ?? false,
            };
        }
        else
        {
            // Guid and the numeric types order with CompareTo, so '{Age} gt {30}' matches an Age
            // of 31 because 31.CompareTo(30) is positive.
            return operator_types switch
            {
                SearchOperatorTypes.Equals => (x, y) => x.Equals(y),
                SearchOperatorTypes.NotEquals => (x, y) => !x.Equals(y),
                SearchOperatorTypes.LessThan => (x, y) => x.CompareTo(y) < 0,
                SearchOperatorTypes.LessThanOrEquals => (x, y) => x.CompareTo(y) <= 0,
                SearchOperatorTypes.GreatherThan => (x, y) => x.CompareTo(y) > 0,
                SearchOperatorTypes.GreatherThanOrEquals => (x, y) => x.CompareTo(y) >= 0,
                _ => (x, y) => x.Equals(y),
            };
        }
    }

    /// <summary>
    /// The property is looked up by name on each item's own runtime type on every call; a null
    /// property value becomes default(Tout), so a null nullable int compares as 0.
    /// </summary>
    private static Func<object, Tout?> GenerateFieldLookup<Tout>(string field_name)
    {
        return x =>
        {
            var field_value = x?.GetType().GetProperty(field_name)!.GetValue(x);
            return field_value is null ? default : (Tout?)field_value;
        };
    }
}
