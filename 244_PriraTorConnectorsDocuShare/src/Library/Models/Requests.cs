using System.Collections.Generic;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Library.Models;

[XmlRoot("authorization")]
public class LoginRequest
{
    [XmlElement("username")]
    public string Username { get; set; }

    [XmlElement("password")]
    public string Password { get; set; }

    [XmlElement("domain")]
    public string Domain { get; set; }
}

/// <summary>
/// A PROPFIND body naming the properties wanted.
/// </summary>
[XmlRoot("propfind")]
public class FindPropertyRequest
{
    [XmlArray("prop")]
    [XmlArrayItem("name")]
    public List<string> Properties { get; set; } = new List<string>();
}

/// <summary>
/// A PROPFIND on the Server object for its class schemas.
/// </summary>
[XmlRoot("propfind")]
public class SchemaRequest
{
    [XmlArray("prop")]
    [XmlArrayItem("name")]
    public List<string> Properties { get; set; } = new List<string> { "schemata" };
}

[XmlRoot("searchrequest")]
public class SearchRequest
{
    [XmlArray("select")]
    [XmlArrayItem("prop")]
    public List<string> SelectProperties { get; set; } = new List<string>();

    /// <summary>Handle to search under; empty searches the whole server.</summary>
    [XmlElement("from")]
    public string SourceHandleRef { get; set; }

    [XmlArray("where")]
    [XmlArrayItem("op")]
    public List<SearchOperator> WhereOperators { get; set; } = new List<SearchOperator>();

    [XmlElement("maxresults")]
    public int MaxResults { get; set; }
}

public abstract class SearchElement
{
}

/// <summary>
/// An "and"/"or" group of conditions and groups.
/// </summary>
public class SearchOperator : SearchElement
{
    public SearchOperator()
    {
    }

    public SearchOperator(string type)
    {
        Type = type;
    }

    [XmlAttribute("type")]
    public string Type { get; set; }

    [XmlElement("op", typeof(SearchOperator))]
    [XmlElement("cond", typeof(SearchCondition))]
    public List<SearchElement> Children { get; set; } = new List<SearchElement>();
}

/// <summary>
/// One test, e.g. ("contains", "displayname", "Invoice").
/// </summary>
public class SearchCondition : SearchElement
{
    public SearchCondition()
    {
    }

    public SearchCondition(string comparison, string property, string value)
    {
        Comparison = comparison;
        Property = property;
        Value = value;
    }

    [XmlAttribute("type")]
    public string Comparison { get; set; }

    [XmlAttribute("prop")]
    public string Property { get; set; }

    [XmlText]
    public string Value { get; set; }
}

[XmlRoot("propertyupdate")]
public class CreateCollectionRequest
{
    public CreateCollectionRequest()
    {
    }

    public CreateCollectionRequest(string title)
    {
        Title = title;
    }

    [XmlElement("title")]
    public string Title { get; set; }
}

/// <summary>
/// A PROPPATCH body; unset values are left out.
/// </summary>
[XmlRoot("propertyupdate")]
public class UpdatePropertyRequest
{
    [XmlElement("title")]
    public string Title { get; set; }

    [XmlElement("author")]
    public string Author { get; set; }

    [XmlElement("description")]
    public string Description { get; set; }

    [XmlElement("keywords")]
    public string Keywords { get; set; }

    [XmlElement("summary")]
    public string Summary { get; set; }

    [XmlElement("comment")]
    public string Comment { get; set; }

    [XmlElement("custom")]
    public List<CustomPropertyValue> CustomProperties { get; set; } = new List<CustomPropertyValue>();
}

/// <summary>
/// The reply to an upload that created a document.
/// </summary>
[XmlRoot("document")]
public class DocumentResponse
{
    [XmlElement("handle")]
    public ReferenceContainter Handle { get; set; }
}

/// <summary>
/// The reply to an upload of a new version: the version now preferred.
/// </summary>
[XmlRoot("preferredversion")]
public class PreferredVersion
{
    [XmlElement("handle")]
    public ReferenceContainter Handle { get; set; }
}
