/*
 * Builds an OData $filter string by appending pieces to one StringBuilder in the order the caller
 * writes them. Nothing checks the grammar: the caller writes a property name, an operator and a
 * value (or all three through WritePropertyComparison), adds groups and and/or between clauses,
 * then reads Text. Values are written by their type in OData literal forms, with single quotes
 * doubled inside strings. The two static helpers write nothing; they only return wrapped property
 * names for the caller to pass on to the write methods.
 */
using System.Globalization;
using System.Text;

namespace PriraTor.Connectors.AuthorityAltitude.OData;

internal class FilterExpressionWriter
{
    /// <summary>
    /// The only state: every write appends here, and Text returns what has been built so far.
    /// </summary>
    private readonly StringBuilder _stringBuilder;

    /// <summary>
    /// A non-null value seeds the builder, so later writes extend an existing expression.
    /// </summary>
    public FilterExpressionWriter(string? value = null)
    {
        _stringBuilder = new StringBuilder(value);
    }

    /// <summary>
    /// True only when nothing has been written and the seed, if any, was empty.
    /// </summary>
    public bool IsEmpty => _stringBuilder.Length == 0;

    public void WriteStartGroup()
    {
        _stringBuilder.Append("(");
    }

    public void WriteEndGroup()
    {
        _stringBuilder.Append(")");
    }

    /// <summary>
    /// Each operator has a space on both sides, so the pieces around it need no spacing of their
    /// own; a value outside the listed cases appends nothing.
    /// </summary>
    public void WriteLogicalOperator(LogicalOperators logical_operator)
    {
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

    public void WritePropertyName(string property_name)
    {
        _stringBuilder.Append(property_name);
    }

    public void WriteNull()
    {
        _stringBuilder.Append("null");
    }

    /// <summary>
    /// Picks a typed overload from the runtime type; null is written as null, and any other type,
    /// such as float, throws ArgumentException naming the type, here 'Single'.
    /// </summary>
    public void WriteValue(object? value)
    {
        if (value == null)
        {
            WriteNull();
        }
        else if (value is bool b)
        {
            WriteValue(b);
        }
        else if (value is DateTime)
        {
            WriteValue((DateTime)value);
        }
        else if (value is decimal)
        {
            WriteValue((decimal) value);
        }
        else if (value is double d)
        {
            WriteValue(d);
        }
        else if (value is Guid)
        {
            WriteValue((Guid) value);
        }
        else if (value is int)
        {
            WriteValue((int) value);
        }
        else if (value is long l)
        {
            WriteValue(l);
        }
        else if (value is string s)
        {
            WriteValue(s);
        }
        else
        {
            throw new ArgumentException("Invalid value type '" + value.GetType().Name + "'");
        }
    }

    /// <summary>
    /// Doubles embedded single quotes, so O'Neil is written as 'O''Neil'.
    /// </summary>
    public void WriteValue(string value)
    {
        var value_string = value.Replace("'", "''");

        _stringBuilder.Append($"'{value_string}'");
    }

    public void WriteValue(bool value)
    {
        _stringBuilder.Append(value ? "true" : "false");
    }

    /// <summary>
    /// Format D gives the 36-character hyphenated form inside guid'...'.
    /// </summary>
    public void WriteValue(Guid value)
    {
        _stringBuilder.Append($"guid'{value:D}'");
    }

    public void WriteValue(int value)
    {
        _stringBuilder.Append(value);
    }

    public void WriteValue(long value)
    {
        _stringBuilder.Append(value);
    }

    public void WriteValue(decimal value)
    {
        // Uses the invariant culture, so the decimal separator is always a period, as in 1.5M.
        _stringBuilder.Append($"{value.ToString(CultureInfo.InvariantCulture)}M");
    }

    public void WriteValue(double value)
    {
        // The invariant culture keeps the period as separator, so 2.5 is written as 2.5d.
        _stringBuilder.Append($"{value.ToString(CultureInfo.InvariantCulture)}d");
    }

    public void WriteValue(DateTime value)
    {
        // Only the date, hours and minutes are written; seconds and fractions are left out.
        _stringBuilder.Append($"datetime'{value.ToString("yyyy-MM-ddTHH:mm")}'");
    }

    /// <summary>
    /// The value goes through the object overload, so its runtime type picks the literal form;
    /// ("Age", GreaterThan, 30) gives Age gt 30.
    /// </summary>
    public void WritePropertyComparison(string property_name, LogicalOperators @operator, object value)
    {
        WritePropertyName(property_name);
        WriteLogicalOperator(@operator);
        WriteValue(value);
    }

    public void WriteStartsWith(string property_name, string value)
    {
        // Quotes are doubled as in WriteValue(string); a null value gives an empty literal ''.
        _stringBuilder.Append($"startswith({property_name}, '{value?.Replace("'", "''")}')");
    }

    public void WriteEndsWith(string property_name, string value)
    {
        _stringBuilder.Append($"endswith({property_name}, '{value?.Replace("'", "''")}')");
    }

    public void WriteSubstringOf(string property_name, string value)
    {
        // Here the value comes first and the property second, as in substringof('ab', Name).
        _stringBuilder.Append($"substringof('{value?.Replace("'", "''")}', {property_name})");
    }

    public void WriteContains(string property_name, string value)
    {
        _stringBuilder.Append($"contains({property_name}, '{value?.Replace("'", "''")}')");
    }

    public void Write(string raw_text)
    {
        // Appends the text as it is, with no escaping.
        _stringBuilder.Append(raw_text);
    }

    public string Text => _stringBuilder.ToString();

    public static string WritePropertyToLower(string property_name)
    {
        // Returns tolower(Name) for Name, which can then be passed as the property name to the
        // other methods.
        return $"tolower({property_name})";
    }

    public static string WritePropertyToUpper(string property_name)
    {
        return $"toupper({property_name})";
    }
}
