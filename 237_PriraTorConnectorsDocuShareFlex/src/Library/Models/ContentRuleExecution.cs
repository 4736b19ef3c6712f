/*
 * Maps the actionExecution element as a plain string.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "ContentRuleExecution", Namespace = "")]
   public class ContentRuleExecution
   {
      [XmlElement(ElementName = "actionExecution")]
      public string ActionExecution { get; set; }
   }
}
