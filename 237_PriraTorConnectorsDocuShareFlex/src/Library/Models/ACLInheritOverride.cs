/*
 * Maps the inheritable_id element, which is kept as an unparsed string.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "ACLInheritOverride", Namespace = "")]
   public class ACLInheritOverride
   {
      [XmlElement(ElementName = "inheritable_id")]
      public string InheritableId { get; set; }
   }
}
