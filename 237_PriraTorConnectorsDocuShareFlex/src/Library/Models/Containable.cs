/*
 * Maps the parent element as a string that refers to the containing object.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "Containable", Namespace = "")]
   public class Containable
   {
      [XmlElement(ElementName = "parent")]
      public string Parent { get; set; }
   }
}
