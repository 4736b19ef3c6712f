/*
 * Maps the creation and modification properties. The dates are parsed into DateTime, so an absent
 * date element leaves DateTime's default value. A null ModifiedBy is written as a nil element.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
   [XmlRoot(ElementName = "BaseProps")]
   public class BaseProps
   {
      [XmlElement(ElementName = "create_date")]
      public DateTime CreateDate { get; set; }

      [XmlElement(ElementName = "modified_date")]
      public DateTime ModifiedDate { get; set; }

      [XmlElement(ElementName = "modified_by", IsNullable = true)]
      public string ModifiedBy { get; set; }
   }
}
