/*
 * Collects prefix elements that sit directly under prefixes, with no extra wrapper, into one
 * array.
 */
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot("prefixes", Namespace = "", IsNullable = false)]
    public class Prefixes
    {
        [XmlElement("prefix")]
        public Prefix[] Prefix { get; set; }
    }
}
