/*
 * Maps a user's preferences XML document to classes for XmlSerializer. Child elements fill the
 * properties of Preferences, while name, version and modifiedDate are read as attributes on the
 * preferences root.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models;

/// <summary>
/// This is the xml representation of the users preference
/// </summary>
[XmlRoot("preferences", Namespace = "", IsNullable = false)]
public class Preferences {
    [XmlElement("column_preset")]
    public ColumnPreset ColumnPreset { get; set; }

    [XmlElement("current")]
    public Current Current { get; set; }

    [XmlElement("iconstyle")]
    public Iconstyle Iconstyle { get; set; }

    [XmlElement("new_icon_range")]
    public NewIconRange NewIconRange { get; set; }

    /// <summary>
    /// The schema type is nonNegativeInteger, but the value is held as a string, so the text is
    /// kept as written; size below works the same way.
    /// </summary>
    [XmlElement("new_icon_value", DataType = "nonNegativeInteger")]
    public string NewIconValue { get; set; }

    [XmlElement("showheaddesc")]
    public bool ShowHeadDesc { get; set; }

    [XmlElement("showheadsummary")]
    public bool ShowHeadSummary { get; set; }

    [XmlElement("size", DataType = "nonNegativeInteger")]
    public string Size { get; set; }

    [XmlElement("viewformat")]
    public ViewFormat ViewFormat { get; set; }

    [XmlAttribute("name")]
    public string Name { get; set; }

    [XmlAttribute("version")]
    public string Version { get; set; }

    [XmlAttribute("modifiedDate")]
    public string ModifiedDate { get; set; }
}

[XmlRoot("current", Namespace = "", IsNullable = false)]
public class Current {
    /// <summary>
    /// This is a mixed list. Each child element's name picks the type it is read into: column
    /// becomes Column, showInGroups becomes bool and sort becomes Sort. Document order is kept in
    /// the array.
    /// </summary>
    [XmlElement("column", typeof(Column))]
    [XmlElement("showInGroups", typeof(bool))]
    [XmlElement("sort", typeof(Sort))]
    public object[] Items { get; set; }
}

[XmlRoot("column", Namespace = "", IsNullable = false)]
public class Column {}

[XmlRoot("sort", Namespace = "", IsNullable = false)]
public class Sort {
    [XmlElement("order")]
    public string Order { get; set; }

    [XmlElement("property")]
    public string Property { get; set; }
}
