/*
 * A field, operator and value triple, readable through ITuple, that can test itself against any
 * object. The constructor points the inherited Evaluator at Evaluate. On first use, Evaluate looks
 * up the runtime type of the item's property named Field, parses Value into that type and caches a
 * comparator in _evaluate. Later calls reuse that comparator whatever the item's type. If the
 * property is missing or Value does not parse, nothing is cached, the result is false, and the
 * build is tried again on the next call.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PriraTor.Connectors.IxmeVex.Common.Search;

public class SearchStatement : SearchObject, ITuple
{
    /// <summary>
    /// Field, Comparison and Value read slots 0, 1 and 2 of this tuple, so that order must be kept.
    /// </summary>
    private Tuple<string, SearchOperatorTypes, string> _internal;

    /// <summary>
    /// Null until Evaluate builds a comparator. After that it is fixed for every later item.
    /// </summary>
    private Func<object, bool> _evaluate = null;

    public string Field => (string)this[0];
    public SearchOperatorTypes Comparison => (SearchOperatorTypes)this[1];
    public string Value => (string)this[2];

    public SearchStatement(string field, SearchOperatorTypes comparison, string value)
    {
        _internal = new Tuple<string, SearchOperatorTypes, string>(field, comparison, value);

        Evaluator = (x) => Evaluate(this, x);
    }

    public object this[int index] => ((ITuple)_internal)[index];

    /// <summary>
    /// Always 3, the tuple's item count.
    /// </summary>
    public int Length => ((ITuple)_internal).Length;

    public static bool Evaluate(SearchStatement statement, object evaluation_item)
    {
        if (statement._evaluate == null)
        {
            // A null item, or a property name that does not match exactly (the lookup is
            // case-sensitive), gives null here and so false.
            var property_type = evaluation_item?.GetType().GetProperty(statement.Field)?.PropertyType;

            if (property_type == null) return false;

            // The branch order decides the parse type. Nullable<T> and base types such as object
            // also pass these checks. An int? property takes the int branch, but an object
            // property takes the Guid branch, so a Value of "5" fails Guid.TryParse and the
            // statement matches nothing.
            if (property_type.IsAssignableFrom(typeof(Guid)))
            {
                if (Guid.TryParse(statement.Value, out var v1))
                {
                    statement._evaluate = GenerateModelComparator(statement.Field, statement.Comparison, v1);
                }
            }
            else if (property_type.IsAssignableFrom(typeof(bool)))
            {
                // bool.TryParse accepts "true" or "false" in any casing. Anything else leaves the
                // comparator unset.
                if (bool.TryParse(statement.Value, out var v1))
                {
                    statement._evaluate = GenerateModelComparator(statement.Field, statement.Comparison, v1);
                }
            }
            else if (property_type.IsAssignableFrom(typeof(int)))
            {
                if (int.TryParse(statement.Value, out var v1))
                {
                    statement._evaluate = GenerateModelComparator(statement.Field, statement.Comparison, v1);
                }
            }
            else if (property_type.IsAssignableFrom(typeof(long)))
            {
                if (long.TryParse(statement.Value, out var v1))
                {
                    statement._evaluate = GenerateModelComparator(statement.Field, statement.Comparison, v1);
                }
            }
            else if (property_type.IsAssignableFrom(typeof(decimal)))
            {
                // decimal.TryParse and float.TryParse use the current culture, so "1.5" fails
                // where the comma is the decimal separator.
                if (decimal.TryParse(statement.Value, out var v1))
                {
                    statement._evaluate = GenerateModelComparator(statement.Field, statement.Comparison, v1);
                }
            }
            else if (property_type.IsAssignableFrom(typeof(float)))
            {
                if (float.TryParse(statement.Value, out var v1))
                {
                    statement._evaluate = GenerateModelComparator(statement.Field, statement.Comparison, v1);
                }
            }
            else if (property_type.IsAssignableFrom(typeof(string)))
            {
                // An empty Value never builds a comparator, so "{Name} eq {}" matches no item.
                if (!String.IsNullOrEmpty(statement.Value))
                    statement._evaluate = GenerateModelComparator(statement.Field, statement.Comparison,
                        statement.Value);
            }
        }

        if (statement._evaluate == null) return false;

        return statement._evaluate(evaluation_item);
    }

    private static string VerifyField(string field)
    {
        if (!typeof(object).GetProperties().Any(x => x.Name == field))
            throw new ArgumentException("'" + field + "' is not a valid search field");

        return field;
    }

    /// <summary>
    /// The item's property value is the left operand and the parsed Value the right one. For
    /// example "{Age} lt {30}" on Age 25 computes 25.CompareTo(30) &lt; 0, which is true.
    /// </summary>
    private static Func<object, bool> GenerateModelComparator<TArg>(string field, SearchOperatorTypes comparison,
        TArg value) where TArg : IComparable, IComparable<TArg>
    {
        var comp = GenerateComparator<TArg>(comparison);
        var get_field_value = GenerateFieldLookup<TArg>(field);

        return x => comp(get_field_value(x), value);
    }

    private static Func<TArg, TArg, bool> GenerateComparator<TArg>(SearchOperatorTypes operator_types)
        where TArg : IComparable, IComparable<TArg>
    {
        var type_to_compare = typeof(TArg);

        // For bool only eq and neq have meaning; every other operator tests equality.
        if (type_to_compare.IsAssignableFrom(typeof(bool)))
        {
            return operator_types switch
            {
                SearchOperatorTypes.Equals => (x, y) => x.Equals(y),
                SearchOperatorTypes.NotEquals => (x, y) => !x.Equals(y),
                _ => (x, y) => x.Equals(y)
            };
        }

        // String tests ignore case; operators other than the five listed fall back to equality.
        if (type_to_compare.IsAssignableFrom(typeof(string)))
        {
            return operator_types switch
            {
                SearchOperatorTypes.Equals => (x, y) =>
                {
                    return (x as string)?.Equals(y as string, StringComparison.InvariantCultureIgnoreCase) ?? false;
                },
                SearchOperatorTypes.NotEquals => (x, y) =>
                {
                    // A null property value fails Equals, so here it counts as not equal and
                    // matches.
                    return !((x as string)?.Equals(y as string, StringComparison.InvariantCultureIgnoreCase) ?? false);
                },
                SearchOperatorTypes.StartsWith => (x, y) =>
                {
                    return (x as string)?.StartsWith(y as string, StringComparison.InvariantCultureIgnoreCase) ?? false;
                },
                SearchOperatorTypes.EndsWith => (x, y) =>
                {
                    return (x as string)?.EndsWith(y as string, StringComparison.InvariantCultureIgnoreCase) ?? false;
                },
                SearchOperatorTypes.Contains => (x, y) =>
                {
                    // A null property value gives a null index; the lifted >= comparison turns
                    // that into false.
                    return (x as string)?.IndexOf(y as string, StringComparison.InvariantCultureIgnoreCase) >= 0;
                },
                _ => (x, y) =>
                {
                    return (x as string)?.Equals(y as string, StringComparison.InvariantCultureIgnoreCase) ?? false;
                }
            };
        }

        // Used for Guid and the numeric types. Contains, StartsWith and EndsWith fall back to
        // equality here.
        return operator_types switch
        {
            SearchOperatorTypes.Equals => (x, y) => x.Equals(y),
            SearchOperatorTypes.NotEquals => (x, y) => !x.Equals(y),
            SearchOperatorTypes.LessThan => (x, y) => x.CompareTo(y) < 0,
            SearchOperatorTypes.LessThanOrEquals => (x, y) => x.CompareTo(y) <= 0,
            SearchOperatorTypes.GreatherThan => (x, y) => x.CompareTo(y) > 0,
            SearchOperatorTypes.GreatherThanOrEquals => (x, y) => x.CompareTo(y) >= 0,
            _ => (x, y) => x.Equals(y)
        };
    }

    /// <summary>
    /// The property is looked up on each item's own runtime type on every call. For an int?
    /// property, a null value becomes 0, so "{Count} eq {0}" matches it. If an item's type has no
    /// such property, GetProperty returns null and the GetValue call throws.
    /// </summary>
    private static Func<object, Tout> GenerateFieldLookup<Tout>(string field_name)
    {
        // The cast throws when the property's runtime value is not exactly Tout, and a null value
        // gives default(Tout).
        return x => x?.GetType().GetProperty(field_name).GetValue(x) is { } field_value ? (Tout)field_value : default;
    }
}
