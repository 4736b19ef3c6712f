/*
 * XML reader that ignores namespaces and writes element text holding a boolean in canonical
 * lowercase form.
 */
using System.IO;
using System.Xml;

namespace PriraTor.Connectors.Archiver.Library;

public class CustomXmlTextReader : XmlTextReader
{
    public CustomXmlTextReader(StreamReader stream)
        : base(stream) { }

    /// <summary>
    /// Every node reports an empty namespace, so elements match the serializer's names even when
    /// the file declares a namespace.
    /// </summary>
    public override string NamespaceURI => "";

    public override string ReadElementContentAsString()
    {
        var value = base.ReadElementContentAsString();
        // bool.TryParse ignores case, so "True" is rewritten as "true"; text that does not parse
        // as a boolean is returned as it is.
        if (bool.TryParse(value, out var b))
            value = XmlConvert.ToString(b);
        return value;
    }
}
