/*
 * Maps a folder object and its property groups from an <object> element. FoundObjects chooses this
 * type when the class attribute equals the folder class name. Unlike Document, it carries an ACL
 * inheritance override and has no content or version data. Child elements without a mapped
 * property fall through to FoundObject.Any.
 */
using System.Xml.Serialization;

// ReSharper disable once CheckNamespace
namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "object", Namespace = "")]
   public class Folder : FoundObject
   {
      /// <summary>
      /// Presets the class attribute so that a newly built Folder serialises as a folder. During
      /// deserialisation, the value from the XML overwrites it.
      /// </summary>
      public Folder()
      {
         Class = FlexConstants.FLEX_FOLDER_TYPE;
      }

      [XmlElement(ElementName = "NeedsIndexing")]
      public NeedsIndexing NeedsIndexing { get; set; }

      [XmlElement(ElementName = "Displayable")]
      public Displayable Displayable { get; set; }

      [XmlElement(ElementName = "Containable")]
      public Containable Containable { get; set; }

      [XmlElement(ElementName = "ACLInheritOverride")]
      public ACLInheritOverride ACLInheritOverride { get; set; }

      [XmlElement(ElementName = "AccessControlled")]
      public AccessControlled AccessControlled { get; set; }

      [XmlElement(ElementName = "BaseProps")]
      public BaseProps BaseProps { get; set; }

      [XmlElement(ElementName = "BaseClassType")]
      public BaseClassType BaseClassType { get; set; }

      [XmlElement(ElementName = "Owned")]
      public Owned Owned { get; set; }
   }
}
