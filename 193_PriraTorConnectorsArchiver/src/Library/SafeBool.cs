/*
 * Boolean that reads XML text case-insensitively and writes it capitalised.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PriraTor.Connectors.Archiver.Library;

public struct SafeBool : IXmlSerializable
{
    private bool _value;

    /// <summary>
    /// These conversions let code assign and test it as a plain bool, as
    /// ClientUploadDocument.LoadSettings does.
    /// </summary>
    public static implicit operator bool(SafeBool yn)
    {
        return yn._value;
    }

    public static implicit operator SafeBool(bool b)
    {
        return new SafeBool { _value = b };
    }

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        // Only text equal to "true" after lowercasing is true, so "TRUE" is true but "1" and "yes"
        // are false.
        var value = reader.ReadElementContentAsString().ToLowerInvariant();
        _value = value == "true";
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteString(_value ? "True" : "False");
    }
}
