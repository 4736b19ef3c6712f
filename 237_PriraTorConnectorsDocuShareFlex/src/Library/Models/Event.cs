/*
 * Maps an event notification. An event holds a mixed list of audit and current child elements plus
 * a numeric eventID attribute. The audit records keep their triggering document as raw XML. The
 * current objects are read as plain FoundObject and are not dispatched by class the way
 * FoundObjects does.
 */
using System.Xml.Serialization;
using System.Xml;


namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "event", Namespace = "", IsNullable = false)]
   public class Event
   {
      /// <summary>
      /// Each child becomes an Audit or a CurrentItems instance according to its element name, in
      /// document order. Callers must type-test the entries.
      /// </summary>
      [XmlElement("audit", typeof(Audit))]
      [XmlElement("current", typeof(CurrentItems))]
      public object[] Items { get; set; }

      [XmlAttribute("eventID")]
      public int EventID { get; set; }
   }

   [XmlRoot(ElementName = "audit", Namespace = "", IsNullable = false)]
   public class Audit
   {
      /// <summary>
      /// Named audit elements become comxeroxxcmelfAudit. Any other child element is kept as a raw
      /// XmlElement in the same array.
      /// </summary>
      [XmlAnyElement]
      [XmlElement("com.xerox.xcm.elf.Audit", typeof(comxeroxxcmelfAudit))]
      public object[] Items { get; set; }
   }

   [XmlRoot(ElementName = "com.xerox.xcm.elf.Audit", Namespace = "", IsNullable = false)]
   public class comxeroxxcmelfAudit
   {
      public string eventType { get; set; }
      public string triggerTime { get; set; }
      public string triggeringUser { get; set; }
      public string triggerHandle { get; set; }
      public string triggerHandleClass { get; set; }
      public string triggeringCR { get; set; }
      /// <summary>
      /// Kept as raw XML so that any document shape can be inspected later, for example with
      /// XmlHttpClient.DeserialiseObject&lt;T&gt;(XmlNode).
      /// </summary>
      public XmlElement eventDocument { get; set; }
   }

   [XmlRoot(ElementName = "current", Namespace = "", IsNullable = false)]
   public class CurrentItems
   {
      /// <summary>
      /// Each repeated object element becomes one array entry.
      /// </summary>
      [XmlElement("object")]
      public FoundObject[] Object { get; set; }
   }
}
