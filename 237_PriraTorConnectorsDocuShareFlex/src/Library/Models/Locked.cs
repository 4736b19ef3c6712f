/*
 * Declares the Locked element with one locked_by property typed as User.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	[XmlRoot("Locked")]
	public class Locked
	{
        [XmlElement("locked_by")]
        private User LockedBy { get; set; }
	}
}
