/*
 * Maps a document object and its property groups from an <object> element. FoundObjects chooses
 * this type when the class attribute equals the document class name. Any child element without a
 * mapped property falls through to FoundObject.Any. DocumentMetadata is a separate small type for
 * the nested element named "Document", which carries the abstract.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "object", Namespace = "")]
   public class Document : FoundObject
   {
      /// <summary>
      /// Presets the class attribute so that a newly built Document serialises with the correct
      /// class. During deserialisation, the value from the XML replaces this preset.
      /// </summary>
      public Document()
      {
         Class = FlexConstants.FLEX_DOCUMENT_TYPE;
      }

      [XmlElement(ElementName = "author")]
      public string Author { get; set; }

      [XmlElement(ElementName = "NeedsIndexing")]
      public NeedsIndexing NeedsIndexing { get; set; }

      [XmlElement(ElementName = "Displayable")]
      public Displayable Displayable { get; set; }

      [XmlElement(ElementName = "Containable")]
      public Containable Containable { get; set; }

      [XmlElement(ElementName = "AccessControlled")]
      public AccessControlled AccessControlled { get; set; }

      [XmlElement(ElementName = "BaseProps")]
      public BaseProps BaseProps { get; set; }

      [XmlElement(ElementName = "BaseClassType")]
      public BaseClassType BaseClassType { get; set; }

      [XmlElement(ElementName = "Owned")]
      public Owned Owned { get; set; }

      [XmlElement(ElementName = "ContentBearing")]
      public ContentBearing ContentBearing { get; set; }

      /// <summary>
      /// The child element is named "Document", so it is mapped to DocumentMetadata and not to this
      /// class.
      /// </summary>
      [XmlElement(ElementName = "Document")]
      public DocumentMetadata DocumentMetadata { get; set; }

      [XmlElement(ElementName = "VersionSeries")]
      public VersionSeries VersionSeries { get; set; }
   }

   [XmlRoot(ElementName = "Document", Namespace = "")]
   public class DocumentMetadata
   {
      /// <summary>
      /// A null abstract is written as a nil element and is not omitted.
      /// </summary>
      [XmlElement(ElementName = "abstract", IsNullable = true)]
      public string Abstract { get; set; }
   }

}
