/*
 * Maps one access control entry: its base properties, the principal it applies to (read as a
 * User), and the granted permission set.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "ACEntry", Namespace = "")]
   public class ACEntry
   {
      [XmlElement(ElementName = "BaseProps")]
      public BaseProps BaseProps { get; set; }

      [XmlElement(ElementName = "principal")]
      public User Principal { get; set; }

      [XmlElement(ElementName = "permissionSet")]
      public PermissionSet PermissionSet { get; set; }
   }
}
