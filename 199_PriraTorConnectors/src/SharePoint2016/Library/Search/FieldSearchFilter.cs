/*
 * Builds one CAML comparison element for a single field. Static factories choose the operator
 * element name, and ToCamlQuery emits that element holding a FieldRef with the field name and a
 * Value typed from the runtime value. The constructor is private, so instances come only from the
 * factories.
 */
using System;
using System.Xml.Linq;

namespace PriraTor.Connectors.SharePoint2016.Library.Search;

public class FieldSearchFilter : ISearchFilter {
  FieldSearchFilter(string field, string oper, object value) {
    Field = field;
    Operator = oper;
    Value = value;
  }

  public string Field { get; }
  public string Operator { get; }
  public object Value { get; }

  /// <summary>
  /// Maps the value's runtime type to the CAML Type attribute. Only string ("Text") and int
  /// ("Integer") are accepted; a long or DateTime is allowed at creation by the object-typed
  /// factories but throws here when the query is built.
  /// </summary>
  static string GetValueTypeName(object value) {
    if (value == null) {
      throw new ArgumentNullException(nameof(value));
    }

    switch (value) {
      case string _:
        return "Text";
      case int _:
        return "Integer";
      default:
        throw new ArgumentException("Value type is not supported");
    }
  }

  public XElement ToCamlQuery() {
    var valueType = GetValueTypeName(Value);
    var valueText = Convert.ToString(Value);

    // For example, IsEqualTo("Title", "A") yields <Eq><FieldRef Name="Title"/><Value
    // Type="Text">A</Value></Eq>.
    var resultElement = new XElement(Operator);
    resultElement.Add(new XElement("FieldRef", new XAttribute("Name", Field)));
    resultElement.Add(new XElement("Value", new XAttribute("Type", valueType), valueText));

    return resultElement;
  }

  public static FieldSearchFilter IsEqualTo(string field, object value) {
    return new FieldSearchFilter(field, "Eq", value);
  }

  public static FieldSearchFilter NotEqualTo(string field, object value) {
    return new FieldSearchFilter(field, "Neq", value);
  }

  public static FieldSearchFilter StartsWith(string field, string value) {
    return new FieldSearchFilter(field, "BeginsWith", value);
  }

  public static FieldSearchFilter EndsWith(string field, string value) {
    return new FieldSearchFilter(field, "EndsWith", value);
  }

  public static FieldSearchFilter Contains(string field, string value) {
    return new FieldSearchFilter(field, "Contains", value);
  }
}
