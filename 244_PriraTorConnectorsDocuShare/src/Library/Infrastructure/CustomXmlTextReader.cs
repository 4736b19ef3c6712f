using System.IO;
using System.Xml;

namespace PriraTor.Connectors.DocuShare.Library.Infrastructure;

/// <summary>
/// Reader for the server's XML replies: ignores XML namespaces (so the models match on local
/// names) and normalises boolean text such as "True" to XML form.
/// </summary>
internal class CustomXmlTextReader : XmlTextReader
{
    public CustomXmlTextReader(StreamReader stream)
        : base(stream)
    {
    }

    public override string NamespaceURI => "";

    public override string ReadElementContentAsString()
    {
        string value = base.ReadElementContentAsString();
        if (bool.TryParse(value, out bool bool_value))
        {
            value = XmlConvert.ToString(bool_value);
        }

        return value;
    }
}
