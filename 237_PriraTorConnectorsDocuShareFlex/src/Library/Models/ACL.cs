/*
 * Maps an access control list. It holds shared property groups, an accessControlEntries element
 * read into a single ACEntry, and the appliers and managers elements, each read as a Group.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "ACL", Namespace = "")]
   public class ACL
   {
      [XmlElement(ElementName = "BaseProps")]
      public BaseProps BaseProps { get; set; }

      [XmlElement(ElementName = "Displayable")]
      public Displayable Displayable { get; set; }

      [XmlElement(ElementName = "accessControlEntries")]
      public ACEntry AccessControlEntries { get; set; }

      [XmlElement(ElementName = "appliers")]
      public Group Appliers { get; set; }

      [XmlElement(ElementName = "managers")]
      public Group Managers { get; set; }
   }
}
