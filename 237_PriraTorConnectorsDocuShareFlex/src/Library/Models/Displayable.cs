/*
 * Holds the human-readable text of an object: title, summary, description, keywords and version
 * description. All of them are strings, and any element missing from the XML leaves its property
 * null.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "Displayable", Namespace = "")]
   public class Displayable
   {
      [XmlElement(ElementName = "title")]
      public string Title { get; set; }

      [XmlElement(ElementName = "summary")]
      public string Summary { get; set; }

      [XmlElement(ElementName = "description")]
      public string Description { get; set; }

      [XmlElement(ElementName = "keywords")]
      public string Keywords { get; set; }

      [XmlElement(ElementName = "versionDescription")]
      public string VersionDescription { get; set; }
   }
}
