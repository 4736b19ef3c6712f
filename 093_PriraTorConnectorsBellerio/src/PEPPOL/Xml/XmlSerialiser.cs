/*
 * Serialises any object to an indented XML string whose declaration names UTF-8, leaving out the
 * default xsi and xsd namespace declarations.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Xml;

public static class XmlSerialiser
{
    public static string SerialiseObject<T>(T obj, XmlAttributeOverrides? overrides = null)
    {
        var settings = new XmlWriterSettings
        {
            CloseOutput = false,
            Encoding = Encoding.UTF8,
            NewLineHandling = NewLineHandling.Replace,
            Indent = true,
        };
        var sb = new StringBuilder();

        // The writer's Encoding sets the encoding named in the XML declaration; a plain
        // StringWriter would report UTF-16.
        using var sw = new Utf8StringWriter(sb);
        using var writer = XmlWriter.Create(sw, settings);

        var namespaces = new XmlSerializerNamespaces();
        // Mapping an empty prefix to an empty namespace stops XmlSerializer adding the xsi and xsd
        // declarations to the root.
        namespaces.Add("", "");

        overrides = overrides ?? new XmlAttributeOverrides();
        var serializer = new XmlSerializer(typeof(T), overrides);
        serializer.Serialize(writer, obj, namespaces);

        return sb.ToString();
    }
}
