/*
 * Maps a GovernanceLevelGroup element holding one integer hierarchyOrder; when that child is
 * absent the value stays 0.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	[XmlRoot("GovernanceLevelGroup")]
	public class GovernanceLevelGroup
	{
        [XmlElement("hierarchyOrder")]
        public int HierarchyOrder { get; set; }
    }
}
