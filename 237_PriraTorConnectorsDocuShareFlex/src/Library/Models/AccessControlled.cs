/*
 * Maps the aclId element as a string reference to an access control list.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "AccessControlled", Namespace = "")]
   public class AccessControlled
   {
      [XmlElement(ElementName = "aclId")]
      public string AclId { get; set; }

   }
}
