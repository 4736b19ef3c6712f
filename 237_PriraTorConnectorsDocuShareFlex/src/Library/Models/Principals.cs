/*
 * Maps a Principals element whose memberOf child is read as a single Group.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	[XmlRoot("Principals")]
	public class Principals
	{
	    [XmlElement("memberOf")]
        public Group MemberOf { get; set; }
	}
}
