/*
 * Reads an objects list by checking each child's class attribute and deserialising the child as
 * Folder, Document or Version. Any other class falls back to FoundObject, so callers receive typed
 * subclasses in one list. The type is read-only, and WriteXml rejects serialisation.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Linq;


namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "objects", Namespace = "", IsNullable = false)]
   public class FoundObjects : List<FoundObject>, IXmlSerializable
   {
      public XmlSchema GetSchema()
      {
         return null;
      }

      /// <summary>
      /// Builds a new serializer for each element and reads from that element only.
      /// </summary>
      private static T DeserialiseElementAs<T>(XElement element)
      {
         var serializer = new XmlSerializer(typeof(T));
         return (T)serializer.Deserialize(element.CreateReader());
      }

      public void ReadXml(XmlReader reader)
      {
         // For <objects/>, consumes the element and leaves the list empty.
         if (reader.IsEmptyElement)
         {
            reader.Read();
            return;
         }

         // The subtree reader stops at the matching end tag, so the loop cannot read past this
         // list.
         using (var subtree_reader = reader.ReadSubtree())
         {
            // Moves past the <objects> start tag onto the first child.
            subtree_reader.ReadStartElement();

            // The loop continues while the reader sits on an element and stops at the end tag.
            while (subtree_reader.NodeType == XmlNodeType.Element)
            {
               // ReadFrom consumes the whole child element and advances the reader, which is what
               // moves the loop forward.
               var element = XNode.ReadFrom(subtree_reader) as XElement;
               // Every child must carry a class attribute, and its value selects the type.
               switch (element.Attribute("class").Value)
               {
                  case FlexConstants.FLEX_FOLDER_TYPE:
                     Add(DeserialiseElementAs<Folder>(element));
                     break;

                  case FlexConstants.FLEX_DOCUMENT_TYPE:
                     Add(DeserialiseElementAs<Document>(element));
                     break;

                  case FlexConstants.FLEX_VERSION_TYPE:
                     Add(DeserialiseElementAs<Version>(element));
                     break;

                  default:
                     Add(DeserialiseElementAs<FoundObject>(element));
                     break;
               }
            }
         }
         // Once the subtree reader is closed, the outer reader rests on the </objects> end tag.
         // This Read moves past it, as IXmlSerializable requires.
         reader.Read();
      }

      public void WriteXml(XmlWriter writer)
      {
         throw new System.NotSupportedException();
      }
   }
}
