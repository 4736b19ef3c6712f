/*
 * Login credentials serialized under a data root element as username and password children.
 */
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	[XmlRoot("data")]
	public class Login
	{
		[XmlElement("username")]
		public string Username { get; set; }

		[XmlElement("password")]
		public string Password { get; set; }
	}
}
