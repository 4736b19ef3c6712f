/*
 * Represents one field-operator-value comparison and evaluates it against arbitrary objects by
 * reflection. The three parts live in a Tuple exposed through ITuple and the Field, Comparison and
 * Value properties. On first evaluation, Evaluate resolves the field's property type from the item
 * and parses Value into that type. It then builds a comparator from GenerateComparator and
 * GenerateFieldLookup and caches it in _evaluate for later calls.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using PriraTor.Connectors.Shared.Core;

namespace PriraTor.Connectors.NetDocuments.Common.Search
{
    public class SearchStatement : SearchObject, ITuple
    {
        private readonly Tuple<string, SearchOperatorTypes, string> _internal;
        /// <summary>
        /// Cached by the first Evaluate call that builds a comparator; later items reuse it without
        /// their own types being checked.
        /// </summary>
        private Func<object, bool> _evaluate;

        public SearchStatement(string field, SearchOperatorTypes comparison, string value)
        {
            _internal = Tuple.Create(field, comparison, value);
            Evaluator = x => Evaluate(this, x);
        }

        /// <summary>
        /// Field, Comparison and Value read the tuple through ITuple's indexer, so indexes 0 to 2
        /// follow the constructor arguments in order.
        /// </summary>
        public string Field => (string)this[0];

        public SearchOperatorTypes Comparison => (SearchOperatorTypes)this[1];

        public string Value => (string)this[2];

        public object this[int index] => ((ITuple)_internal)[index];

        public int Length => ((ITuple)_internal).Length;

        public static bool Evaluate(SearchStatement statement, object evaluation_item)
        {
            if (statement._evaluate == null)
            {
                // Walks the dotted path through property types, starting from the item's runtime
                // type: for Owner.Age, the type becomes Owner's type, then that type's Age
                // property type. A missing property or a null item leaves null.
                var parts = statement.Field.Split('.');
                var type = evaluation_item?.GetType();
                foreach (var part in parts) type = type?.GetProperty(part)?.PropertyType;

                // Nothing is cached on this path, so the next call resolves again.
                if (type == null) return false;

                // Checks run in this order, and the first type the property type can hold wins. A
                // Value that fails to parse leaves _evaluate null and the result false. An int
                // property with Value 30 parses and caches a comparator against 30.
                if (type.IsAssignableFrom(typeof(Guid)))
                {
                    if (Guid.TryParse(statement.Value, out var val))
                        statement._evaluate =
                            GenerateModelComparator(statement.Field, statement.Comparison,
                                val);
                }
                else if (type.IsAssignableFrom(typeof(bool)))
                {
                    if (bool.TryParse(statement.Value, out var val))
                        statement._evaluate =
                            GenerateModelComparator(statement.Field, statement.Comparison,
                                val);
                }
                else if (type.IsAssignableFrom(typeof(int)))
                {
                    if (int.TryParse(statement.Value, out var val))
                        statement._evaluate =
                            GenerateModelComparator(statement.Field, statement.Comparison,
                                val);
                }
                else if (type.IsAssignableFrom(typeof(long)))
                {
                    if (long.TryParse(statement.Value, out var val))
                        statement._evaluate =
                            GenerateModelComparator(statement.Field, statement.Comparison,
                                val);
                }
                else if (type.IsAssignableFrom(typeof(decimal)))
                {
                    if (decimal.TryParse(statement.Value, out var val))
                        statement._evaluate =
                            GenerateModelComparator(statement.Field, statement.Comparison,
                                val);
                }
                else if (type.IsAssignableFrom(typeof(float)))
                {
                    if (float.TryParse(statement.Value, out var val))
                        statement._evaluate =
                            GenerateModelComparator(statement.Field, statement.Comparison,
                                val);
                }
                else if (type.IsAssignableFrom(typeof(string)))
                {
                    // An empty Value builds no comparator, so the statement gives false.
                    if (!string.IsNullOrEmpty(statement.Value))
                        statement._evaluate =
                            GenerateModelComparator(statement.Field, statement.Comparison,
                                statement.Value);
                }
            }

            return statement._evaluate != null && statement._evaluate(evaluation_item);
        }

        private static string VerifyField(string field)
        {
            if (!typeof(object).GetProperties().Any(x => x.Name == field))
                throw new ArgumentException($"'{field}' is not a valid search field");

            return field;
        }


        private static Func<object, bool> GenerateModelComparator<TArg>(string field,
            SearchOperatorTypes comparison, TArg value)
            where TArg : IComparable, IComparable<TArg>
        {
            // The field's value is the left operand and the statement's value the right, so {Age}
            // gt {30} tests the item's Age CompareTo 30 > 0.
            var comp = GenerateComparator<TArg>(comparison);
            var get_field_value = GenerateFieldLookup<TArg>(field);

            return x => comp(get_field_value(x), value);
        }

        /// <summary>
        /// Picks operator functions by value type; booleans support only equality, with any other
        /// operator falling back to Equals.
        /// </summary>
        private static Func<TArg, TArg, bool> GenerateComparator<TArg>(SearchOperatorTypes operator_types)
            where TArg : IComparable, IComparable<TArg>
        {
            var value_type = typeof(TArg);

            if (value_type.IsAssignableFrom(typeof(bool)))
                switch (operator_types)
                {
                    case SearchOperatorTypes.Equals:
                        return (x, y) => x.Equals(y);
                    case SearchOperatorTypes.NotEquals:
                        return (x, y) => !x.Equals(y);
                    default:
                        return (x, y) => x.Equals(y);
                }

            // Strings compare ignoring case under the invariant culture. A null field value gives
            // false for every operator except NotEquals, which gives true, and lt/gt-style
            // operators fall back to Equals.
            if (value_type.IsAssignableFrom(typeof(string)))
                switch (operator_types)
                {
                    case SearchOperatorTypes.Equals:
                        return (x, y) => (x as string)?.Equals(y as string,
                            StringComparison.InvariantCultureIgnoreCase) ?? false;
                    case SearchOperatorTypes.NotEquals:
                        return (x, y) => !((x as string)?.Equals(y as string,
                            StringComparison.InvariantCultureIgnoreCase) ?? false);
                    case SearchOperatorTypes.StartsWith:
                        return (x, y) => (x as string)?.StartsWith(y as string,
                            StringComparison.InvariantCultureIgnoreCase) ?? false;
                    case SearchOperatorTypes.EndsWith:
                        return (x, y) => (x as string)?.EndsWith(y as string,
                            StringComparison.InvariantCultureIgnoreCase) ?? false;
                    case SearchOperatorTypes.Contains:
                        return (x, y) => (x as string)?.IndexOf(y as string,
                            StringComparison.InvariantCultureIgnoreCase) >= 0;
                    default:
                        return (x, y) => (x as string)?.Equals(y as string,
                            StringComparison.InvariantCultureIgnoreCase) ?? false;
                }

            // Guids and numbers get full ordering through CompareTo; Contains, StartsWith and
            // EndsWith fall back to Equals.
            switch (operator_types)
            {
                case SearchOperatorTypes.Equals:
                    return (x, y) => x.Equals(y);
                case SearchOperatorTypes.NotEquals:
                    return (x, y) => !x.Equals(y);
                case SearchOperatorTypes.LessThan:
                    return (x, y) => x.CompareTo(y) < 0;
                case SearchOperatorTypes.LessThanOrEquals:
                    return (x, y) => x.CompareTo(y) <= 0;
                case SearchOperatorTypes.GreatherThan:
                    return (x, y) => x.CompareTo(y) > 0;
                case SearchOperatorTypes.GreatherThanOrEquals:
                    return (x, y) => x.CompareTo(y) >= 0;
                default:
                    return (x, y) => x.Equals(y);
            }
        }

        private static Func<object, Tout> GenerateFieldLookup<Tout>(string field_name)
        {
            var reader = new InstancePropertyReader(field_name);
            // The value that is read is cast straight to TOut, so the property must hold that
            // exact type; a null value gives default(Tout).
            return x => reader.ReadValue(x) is { } field_value ? (Tout)field_value : default;
        }
    }
}
