/*
 * Maps a classType child element into a plain string.
 */
using System.Xml.Serialization;
namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "BaseClassType")]
   public class BaseClassType
   {
      [XmlElement(ElementName = "classType")]
      public string ClassType { get; set; }
   }

}
