/*
 * Records when and by whom an item was inactivated; a missing inactivatedTime leaves
 * DateTime.MinValue after deserialization.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	[XmlRoot("Inactive")]
	public class Inactive
	{
        [XmlElement("inactivatedTime")]
        public DateTime InactivatedTime { get; set; }

        [XmlElement("inactivatedBy")]
        public string InactivatedBy { get; set; }
	}
}
