/*
 * Maps document field definitions from XML: a SaveDocumentsFields wrapper holds one
 * SaveDocumentsField element per entry, and every value, including the UI sizes, stays an unparsed
 * string.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

public class SaveDocuments
{
    /// <summary>
    /// An absent wrapper element leaves the array null rather than empty.
    /// </summary>
    [XmlArray("SaveDocumentsFields")]
    [XmlArrayItem("SaveDocumentsField", Type = typeof(SaveDocumentsField), IsNullable = false)]
    public SaveDocumentsField[]? SaveDocumentsFields { get; set; }
}

public class SaveDocumentsField
{
    [XmlElement("NField")]
    public string? NField { get; set; }

    [XmlElement("Fieldname")]
    public string? Fieldname { get; set; }

    [XmlElement("DMFieldname")]
    public string? DMFieldname { get; set; }

    [XmlElement("Caption")]
    public string? Caption { get; set; }

    [XmlElement("Uicolumn")]
    public string? Uicolumn { get; set; }

    [XmlElement("Uiwidth")]
    public string? Uiwidth { get; set; }

    [XmlElement("Uiheight")]
    public string? Uiheight { get; set; }
}
