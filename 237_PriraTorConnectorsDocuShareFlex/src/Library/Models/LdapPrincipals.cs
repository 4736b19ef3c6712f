/*
 * Declares the LDAPPrincipals element with rdn and provider element names on its two properties.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	[XmlRoot("LDAPPrincipals")]
	public class LDAPPrincipals
	{
        [XmlElement("rdn")]
        private string RDN { get; set; }

        [XmlElement("provider")]
        private string Provider { get; set; }
    }
}
