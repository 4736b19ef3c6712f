/*
 * Maps one prefix element whose name attribute labels it and whose text is the value, e.g. <prefix
 * name="a">b</prefix> gives Name "a" and Value "b".
 */
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
    [XmlRoot("prefix", Namespace = "", IsNullable = false)]
    public class Prefix
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        
        [XmlText]
        public string Value { get; set; }
    }
}
