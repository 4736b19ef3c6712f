/*
 * Wraps a bool for XML, so any casing of "true" reads as true and anything else, including an
 * empty element, reads as false. It converts implicitly to and from bool.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

public struct SafeBool : IXmlSerializable
{
    private bool _value;

    public static implicit operator bool(SafeBool yn) => yn._value;

    public static implicit operator SafeBool(bool b) => new() {_value = b};

    public XmlSchema GetSchema() => null;

    public void ReadXml(XmlReader reader)
    {
        var value = reader.ReadElementContentAsString().ToLowerInvariant();
        _value = value == "true";
    }

    public void WriteXml(XmlWriter writer)
    {
        // The capitalised output reads back correctly, since ReadXml lower-cases the text before
        // comparing.
        writer.WriteString(_value ? "True" : "False");
    }
}
