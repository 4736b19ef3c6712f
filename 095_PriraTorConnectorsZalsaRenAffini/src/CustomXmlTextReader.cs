/*
 * XML reader that XmlHttpClient hands to XmlSerializer; it changes only the namespace and string
 * element content the serializer sees.
 */
using System.Xml;

namespace PriraTor.Connectors.ZalsaRen.Affinity.ApiClients
{
    // Normalises boolean node content values to their XML form ("true"/"false")
    // and ignores element namespaces during deserialisation
    public class CustomXmlTextReader : XmlTextReader
    {
        //Constructors
        public CustomXmlTextReader(StreamReader stream)
            : base(stream)
        {
            // With a null resolver, external resources such as DTDs are not fetched.
            XmlResolver = null;
        }

        //Overrides
        public override string NamespaceURI
        {
            // Every node reports an empty namespace, so elements match types declared without one.
            get { return ""; }
        }

        public override string ReadElementContentAsString()
        {
            string element_as_string = base.ReadElementContentAsString();
            // For example "True" is returned as "true"; text that is not a boolean passes through
            // unchanged.
            if (bool.TryParse(element_as_string, out var as_bool))
            {
                element_as_string = XmlConvert.ToString(as_bool);
            }
            return element_as_string;
        }
    }
}
