using System;
using System.Globalization;
using System.Text;

#nullable enable

namespace PriraTor.Connectors.IxlevanAuthority.OData
{
    /// <summary>
    /// Builds an OData filter expression.
    /// </summary>
    internal class FilterExpressionWriter
    {
        #region Fields

        /// <summary>
        /// Holds the expression so far. Nothing is validated, so callers must write the parts in a
        /// valid order.
        /// </summary>
        private readonly StringBuilder _stringBuilder;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterExpressionWriter"/> class with the
        /// specified initial value.
        /// </summary>
        /// <param name="value">
        /// The initial value.
        /// </param>
        public FilterExpressionWriter(string? value = null)
        {
            // A null initial value starts an empty expression.
            _stringBuilder = new StringBuilder(value);
        }

        #endregion Constructors

        #region Write methods

        /// <summary>
        /// Writes a start group.
        /// </summary>
        public void WriteStartGroup()
        {
            _stringBuilder.Append("(");
        }

        /// <summary>
        /// Writes an end group.
        /// </summary>
        public void WriteEndGroup()
        {
            _stringBuilder.Append(")");
        }

        /// <summary>
        /// Writes a logical operator.
        /// </summary>
        /// <param name="logical_operator">
        /// The logical operator.
        /// </param>
        public void WriteLogicalOperator(LogicalOperators logical_operator)
        {
            // Operators are padded with spaces so names and values can be written right next to
            // them. For example "Amount", GreaterThan and 5 give "Amount gt 5". A value not listed
            // writes nothing.
            switch (logical_operator)
            {
                case LogicalOperators.And:
                    _stringBuilder.Append(" and ");
                    break;

                case LogicalOperators.Equal:
                    _stringBuilder.Append(" eq ");
                    break;

                case LogicalOperators.GreaterThan:
                    _stringBuilder.Append(" gt ");
                    break;

                case LogicalOperators.GreaterThanOrEqual:
                    _stringBuilder.Append(" ge ");
                    break;

                case LogicalOperators.LessThan:
                    _stringBuilder.Append(" lt ");
                    break;

                case LogicalOperators.LessThanOrEqual:
                    _stringBuilder.Append(" le ");
                    break;

                case LogicalOperators.Not:
                    _stringBuilder.Append(" not ");
                    break;

                case LogicalOperators.NotEqual:
                    _stringBuilder.Append(" ne ");
                    break;

                case LogicalOperators.Or:
                    _stringBuilder.Append(" or ");
                    break;
            }
        }

        /// <summary>
        /// Writes a property name.
        /// </summary>
        /// <param name="property_name">
        /// The property name.
        /// </param>
        public void WritePropertyName(string property_name)
        {
            _stringBuilder.Append(property_name);
        }

        /// <summary>
        /// Writes the null value.
        /// </summary>
        public void WriteNull()
        {
            _stringBuilder.Append("null");
        }

        /// <summary>
        /// Writes the specified value.
        /// </summary>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WriteValue(object? value)
        {
            // Each pattern variable has the static type, so each call resolves to that typed
            // overload rather than to this method again. Boxed types not listed, such as short,
            // float or DateTimeOffset, throw ArgumentException.
            if (value == null)
            {
                WriteNull();
                return;
            }

            if (value is bool b)
            {
                WriteValue(b);
                return;
            }

            if (value is DateTime date)
            {
                WriteValue(date);
                return;
            }

            if (value is decimal d)
            {
                WriteValue(d);
                return;
            }

            if (value is double d1)
            {
                WriteValue(d1);
                return;
            }

            if (value is Guid g)
            {
                WriteValue(g);
                return;
            }

            if (value is int i)
            {
                WriteValue(i);
                return;
            }

            if (value is long l)
            {
                WriteValue(l);
                return;
            }

            if (value is string s)
            {
                WriteValue(s);
                return;
            }

            throw new System.ArgumentException("Invalid value type '" + value.GetType().Name + "'");
        }

        /// <summary>
        /// Writes the specified value.
        /// </summary>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WriteValue(string value)
        {
            // Single quotes are doubled inside the literal, so it's becomes 'it''s'.
            var escaped = value.Replace("'", "''");
            _stringBuilder.Append($"'{escaped}'");
        }

        /// <summary>
        /// Writes a boolean value.
        /// </summary>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WriteValue(Boolean value)
        {
            _stringBuilder.Append(value ? "true" : "false");
        }

        /// <summary>
        /// Writes a guid value.
        /// </summary>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WriteValue(Guid value)
        {
            // Format "D" gives hyphenated lower-case hex digits, wrapped as guid'...'.
            _stringBuilder.Append($"guid'{value.ToString("D")}'");
        }

        /// <summary>
        /// Writes an integer value.
        /// </summary>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WriteValue(Int32 value)
        {
            // Integers are written with no quotes or suffix, for example 42.
            _stringBuilder.Append(value);
        }

        /// <summary>
        /// Writes a long value.
        /// </summary>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WriteValue(Int64 value)
        {
            // Long values also carry no suffix, so they read the same as Int32 values.
            _stringBuilder.Append(value);
        }

        /// <summary>
        /// Writes a decimal value.
        /// </summary>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WriteValue(Decimal value)
        {
            // Decimals carry an M suffix, so 12.5 gives 12.5M.
            _stringBuilder.Append($"{value.ToString(CultureInfo.InvariantCulture)}M");
        }

        /// <summary>
        /// Writes a double value.
        /// </summary>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WriteValue(Double value)
        {
            // Doubles carry a d suffix, so 1.5 gives 1.5d.
            _stringBuilder.Append($"{value.ToString(CultureInfo.InvariantCulture)}d");
        }

        /// <summary>
        /// Writes a date time value.
        /// </summary>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WriteValue(DateTime value)
        {
            // Only the date, hour and minute are written. Seconds, fractions and the DateTime Kind
            // are dropped.
            _stringBuilder.Append($"datetime'{value.ToString("yyyy-MM-ddTHH:mm")}'");
        }

        /// <summary>
        /// Write a comparison for the specified property.
        /// </summary>
        /// <param name="property_name">
        /// The name of a property.
        /// </param>
        /// <param name="operator">
        /// A string comparison operator.
        /// </param>
        /// <param name="value">
        /// The value to write.
        /// </param>
        public void WritePropertyComparison(string property_name, LogicalOperators @operator, object? value)
        {
            // Writes name, operator and value with no grouping. Wrap the result in WriteStartGroup
            // and WriteEndGroup when combining it with or.
            WritePropertyName(property_name);
            WriteLogicalOperator(@operator);
            WriteValue(value);
        }

        /// <summary>
        /// WriteS the starts with.
        /// </summary>
        /// <param name="property_name">
        /// Name of the property_.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public void WriteStartsWith(string property_name, string value)
        {
            // A null value writes an empty literal, as in startswith(Name, '').
            var escaped = value?.Replace("'", "''");
            _stringBuilder.Append($"startswith({property_name}, '{escaped}')");
        }

        /// <summary>
        /// WriteS the ends with.
        /// </summary>
        /// <param name="property_name">
        /// Name of the property_.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public void WriteEndsWith(string property_name, string value)
        {
            var escaped = value?.Replace("'", "''");
            _stringBuilder.Append($"endswith({property_name}, '{escaped}')");
        }

        /// <summary>
        /// WriteS the substring of.
        /// </summary>
        /// <param name="property_name">
        /// Name of the property_.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public void WriteSubstringOf(string property_name, string value)
        {
            var escaped = value?.Replace("'", "''");
            // substringof takes the search text first and the property second, the reverse of the
            // other functions.
            _stringBuilder.Append($"substringof('{escaped}', {property_name})");
        }

        /// <summary>
        /// WriteS the contains.
        /// </summary>
        /// <param name="property_name">
        /// Name of the property_.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public void WriteContains(string property_name, string value)
        {
            var escaped = value?.Replace("'", "''");
            _stringBuilder.Append($"contains({property_name}, '{escaped}')");
        }

        /// <summary>
        /// Write the specifed raw text to the filter destination without escaping, wrapping, etc.
        /// </summary>
        /// <param name="raw_text">
        /// The raw text.
        /// </param>
        public void Write(string raw_text)
        {
            // The text is appended as given, so any literal inside it must already be quoted and
            // escaped by the caller.
            _stringBuilder.Append(raw_text);
        }

        #endregion Write methods

        #region Properties

        /// <summary>
        /// Gets the filter expression as text.
        /// </summary>
        /// <value>
        /// The filter expression text.
        /// </value>
        public String Text { get { return _stringBuilder.ToString(); } }

        /// <summary>
        /// Writes the property to lower case.
        /// </summary>
        /// <param name="property_name">
        /// Name of the property.
        /// </param>
        /// <returns></returns>
        public static String WritePropertyToLower(String property_name)
        {
            // Returns the wrapped name without writing it. Pass the result to WritePropertyName,
            // for example tolower(Name).
            return String.Format($"tolower({property_name})");
        }

        /// <summary>
        /// Writes the property to upper case.
        /// </summary>
        /// <param name="property_name">
        /// Name of the property.
        /// </param>
        /// <returns></returns>
        public static String WritePropertyToUpper(String property_name)
        {
            return $"toupper({property_name})";
        }

        #endregion Properties
    }
}
