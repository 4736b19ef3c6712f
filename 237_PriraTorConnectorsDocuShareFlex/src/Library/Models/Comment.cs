/*
 * Maps a comment object. It holds the shared property groups, the comment text from the child
 * element "comment" (exposed as ChildComment), and the commenter, read as a User. Elements that
 * are absent leave their properties null after deserialisation.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "Comment", Namespace = "")]
   public class Comment
   {
      [XmlElement(ElementName = "BaseProps")]
      public BaseProps BaseProps { get; set; }

      [XmlElement(ElementName = "Displayable")]
      public Displayable Displayable { get; set; }

      [XmlElement(ElementName = "AccessControlled")]
      public AccessControlled AccessControlled { get; set; }

      [XmlElement(ElementName = "Principals")]
      public Principals Principals { get; set; }

      [XmlElement(ElementName = "comment")]
      public string ChildComment { get; set; }

      [XmlElement(ElementName = "commenter")]
      public User Commenter { get; set; }
   }

}
