/*
 * Builds an OData filter expression by appending tokens to one private StringBuilder, in the order
 * the methods are called. Callers set the structure themselves: group brackets add no spacing,
 * while operators bring their own surrounding spaces. WritePropertyComparison chains a property
 * name, an operator and a typed value, and the WriteValue overloads format each literal type. Text
 * returns the result with a "$filter=" prefix. The two static helpers return wrapped property text
 * rather than appending it.
 */
using System;
using System.Globalization;
using System.Text;

namespace PriraTor.Connectors.MyobAccountRight.OData;

internal class ODataFilterBuilder
{
  public void WriteStartGroup()
  {
    _stringBuilder.Append("(");
  }

  public void WriteEndGroup()
  {
    _stringBuilder.Append(")");
  }

  public void WriteLogicalOperator(LogicalOperators logical_operator)
  {
    // Each operator token is appended with a space on both sides, so callers never add spacing
    // around it; an enum value without a case appends nothing.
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

  public void WriteValue(object value)
  {
    // Dispatches on the runtime type to the typed overloads below; null becomes the literal null,
    // and any other type such as float or byte throws ArgumentException.
    if (value == null)
    {
      WriteNull();
    }
    else if (value is bool)
    {
      WriteValue((bool) value);
    }
    else if (value is DateTime)
    {
      WriteValue((DateTime) value);
    }
    else if (value is decimal)
    {
      WriteValue((decimal) value);
    }
    else if (value is double)
    {
      WriteValue((double) value);
    }
    else if (value is Guid)
    {
      WriteValue((Guid) value);
    }
    else if (value is int)
    {
      WriteValue((int) value);
    }
    else if (value is long)
    {
      WriteValue((long) value);
    }
    else if (value is string)
    {
      WriteValue((string) value);
    }
    else
    {
      throw new ArgumentException("Invalid value type '" + value.GetType().Name + "'");
    }
  }

  public void WriteValue(string value)
  {
    // Single quotes are doubled inside the quoted literal, so O'Brien is written as 'O''Brien'.
    string v = value.Replace("'", "''");
    _stringBuilder.Append($"'{v}'");
  }

  public void WriteValue(bool value)
  {
    _stringBuilder.Append($"{(value ? "true" : "false")}");
  }

  public void WriteValue( Guid value )
  {
    // The "D" format gives 32 hex digits in hyphenated groups, wrapped as guid'…'.
    _stringBuilder.Append( $"guid'{value:D}'" );
  }

  public void WriteValue(int value)
  {
    _stringBuilder.Append($"{value}");
  }

  public void WriteValue(long value)
  {
    _stringBuilder.Append($"{value}");
  }

  public void WriteValue(decimal value)
  {
    // The invariant culture keeps the decimal point as "." whatever the thread culture is, so
    // 12.5m is written as 12.5M.
    _stringBuilder.Append($"{value.ToString(CultureInfo.InvariantCulture)}M");
  }

  public void WriteValue(double value)
  {
    _stringBuilder.Append($"{value.ToString(CultureInfo.InvariantCulture)}d");
  }

  public void WriteValue(DateTime value)
  {
    // Written to minute precision only, so 2020-01-02 03:04:59 becomes datetime'2020-01-02T03:04';
    // the DateTime Kind is not consulted.
    _stringBuilder.Append($"datetime'{value:yyyy-MM-ddTHH:mm}'");
  }

  public void WritePropertyComparison(string property_name, LogicalOperators @operator, object value)
  {
    // For ("Name", Equal, "A") this appends Name eq 'A'.
    WritePropertyName(property_name);
    WriteLogicalOperator(@operator);
    WriteValue(value);
  }

  public void WriteStartsWith(string property_name, string value)
  {
    // A null value is written as '' because the ?. result interpolates as empty text.
    _stringBuilder.Append($"startswith({property_name}, '{value?.Replace("'", "''")}')");
  }

  public void WriteEndsWith(string property_name, string value)
  {
    _stringBuilder.Append($"endswith({property_name}, '{value?.Replace("'", "''")}')");
  }

  public void WriteSubstringOf(string property_name, string value)
  {
    // The argument order is reversed from startswith and endswith: the quoted value comes first
    // and the property second.
    _stringBuilder.Append($"substringof('{value?.Replace("'", "''")}', {property_name})");
  }

  public void Write(string raw_text)
  {
    // Appended verbatim with no quoting or escaping.
    _stringBuilder.Append(raw_text);
  }

  /// <summary>
  /// An empty builder yields an empty string, which lets ODataQueryBuilder drop the filter part
  /// entirely.
  /// </summary>
  public string Text => (_stringBuilder.Length == 0 ? "" : "$filter=" + _stringBuilder);

  public static string WritePropertyToLower(string property_name)
  {
    // Returns text instead of appending it; pass the result to WritePropertyName or
    // WritePropertyComparison to use it as the left-hand side.
    return string.Format("tolower(" + property_name + ")");
  }

  public static string WritePropertyToUpper(string property_name)
  {
    return string.Format("toupper({0})", property_name);
  }

  // Internal Data members...

  private readonly StringBuilder _stringBuilder = new StringBuilder();
}
