/*
 * XML reader that reports no namespace for any node and normalises boolean element text.
 */
using System.IO;
using System.Xml;

namespace PriraTor.Connectors.DocuShare.Flex.Library;

public class CustomXmlTextReader : XmlTextReader
{
    public CustomXmlTextReader(StreamReader stream)
        : base(stream)
    {
    }

    public override string NamespaceURI
    {
        get { return ""; }
    }

    /// <summary>
    /// Text that bool.TryParse accepts, such as "True", comes back as XML "true"; anything else,
    /// like "1", is returned unchanged.
    /// </summary>
    public override string ReadElementContentAsString()
    {        
        var return_value = base.ReadElementContentAsString();

        if (bool.TryParse(return_value, out bool bool_val))
        {
            return_value = XmlConvert.ToString(bool_val);
        }

        return return_value;
    }
}
