/*
 * Builds search filters as an XML tree for XmlSerializer. A where element holds one root operator,
 * and/or/not nodes hold lists of child conditions, and leaf comparisons carry a fieldName and a
 * value. Leaves derive from SearchCondition and are made with Make. The XmlElement attributes on
 * each list pick the element name from the runtime type of each entry.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models;

[XmlRoot("where", Namespace = "", IsNullable = false)]
public class Where {
    /// <summary>
    /// Holds a single condition whose element name comes from its runtime type, so an Eq is written
    /// as eq. The object must be one of the nine listed types.
    /// </summary>
    [XmlElement("and", typeof(And))]
    [XmlElement("eq", typeof(Eq))]
    [XmlElement("ge", typeof(Ge))]
    [XmlElement("gt", typeof(Gt))]
    [XmlElement("le", typeof(Le))]
    [XmlElement("lt", typeof(Lt))]
    [XmlElement("ne", typeof(Ne))]
    [XmlElement("not", typeof(Not))]
    [XmlElement("or", typeof(Or))]
    public object Item { get; set; }
}

public abstract class BaseSearchCondition {
    protected BaseSearchCondition() {}
}

public abstract class SearchCondition : BaseSearchCondition {
    /// <summary>
    /// A generic factory for leaves. For example, Make&lt;Eq&gt;("title", "x") yields an Eq that
    /// serializes as eq with fieldName title and value x. The new() constraint lets it build any
    /// leaf type.
    /// </summary>
    public static T Make<T>(string fieldName, string value)
        where T : SearchCondition, new() {
        var v = new T();
        v.FieldName = fieldName;
        v.Value = value;
        return v;
    }

    [XmlElement("fieldName")]
    public string FieldName { get; set; }

    [XmlElement("value")]
    public string Value { get; set; }
}

[XmlRoot("and", Namespace = "", IsNullable = false)]
public class And : BaseSearchCondition {
    /// <summary>
    /// Receives a child element whose name matches none of the listed entries, such as a nested not
    /// inside and.
    /// </summary>
    [XmlAnyElement]
    public XmlElement Any { get; set; }

    /// <summary>
    /// An and may nest or and the six comparisons. Child and or not elements have no entry here, so
    /// they are not read into this list.
    /// </summary>
    [XmlElement(ElementName = "or", Type = typeof(Or))]
    [XmlElement(ElementName = "ne", Type = typeof(Ne))]
    [XmlElement(ElementName = "eq", Type = typeof(Eq))]
    [XmlElement(ElementName = "lt", Type = typeof(Lt))]
    [XmlElement(ElementName = "le", Type = typeof(Le))]
    [XmlElement(ElementName = "gt", Type = typeof(Gt))]
    [XmlElement(ElementName = "ge", Type = typeof(Ge))]
    public List<BaseSearchCondition> Conditions { get; set; }
}

[XmlRoot("not", Namespace = "", IsNullable = false)]
public class Not : BaseSearchCondition {
    [XmlAnyElement]
    public XmlElement Any { get; set; }

    /// <summary>
    /// Only the six comparisons are read into a not. Nested and, or and not elements are not part
    /// of this list.
    /// </summary>
    [XmlElement(ElementName = "ne", Type = typeof(Ne))]
    [XmlElement(ElementName = "eq", Type = typeof(Eq))]
    [XmlElement(ElementName = "lt", Type = typeof(Lt))]
    [XmlElement(ElementName = "le", Type = typeof(Le))]
    [XmlElement(ElementName = "gt", Type = typeof(Gt))]
    [XmlElement(ElementName = "ge", Type = typeof(Ge))]
    public List<BaseSearchCondition> Conditions { get; set; }
}

[XmlRoot("or", Namespace = "", IsNullable = false)]
public class Or : BaseSearchCondition {
    [XmlAnyElement]
    public XmlElement Any { get; set; }

    /// <summary>
    /// An or accepts a nested and as well as the comparisons, so an or of ands can be built
    /// directly.
    /// </summary>
    [XmlElement(ElementName = "and", Type = typeof(And))]
    [XmlElement(ElementName = "ne", Type = typeof(Ne))]
    [XmlElement(ElementName = "eq", Type = typeof(Eq))]
    [XmlElement(ElementName = "lt", Type = typeof(Lt))]
    [XmlElement(ElementName = "le", Type = typeof(Le))]
    [XmlElement(ElementName = "gt", Type = typeof(Gt))]
    [XmlElement(ElementName = "ge", Type = typeof(Ge))]
    public List<BaseSearchCondition> Conditions { get; set; }
}

/// <summary>
/// These leaf comparisons add no members; the class alone decides the element name: ne, eq, lt, le,
/// gt or ge.
/// </summary>
[XmlRoot("ne", Namespace = "", IsNullable = false)]
public class Ne : SearchCondition { }

[XmlRoot("eq", Namespace = "", IsNullable = false)]
public class Eq : SearchCondition { }

[XmlRoot("lt", Namespace = "", IsNullable = false)]
public class Lt : SearchCondition { }

[XmlRoot("le", Namespace = "", IsNullable = false)]
public class Le : SearchCondition { }

[XmlRoot("gt", Namespace = "", IsNullable = false)]
public class Gt : SearchCondition { }

[XmlRoot("ge", Namespace = "", IsNullable = false)]
public class Ge : SearchCondition { }
