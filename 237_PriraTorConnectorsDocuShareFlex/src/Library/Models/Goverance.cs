/*
 * Maps a Goverance XML element whose roleName, licenseName and licenseXPath children are read and
 * written as plain strings.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	[XmlRoot("Goverance")]
	public class Goverance
	{
        [XmlElement("roleName")]
        public string RoleName { get; set; }

        [XmlElement("licenseName")]
        public string LicenseName { get; set; }

        [XmlElement("licenseXPath")]
        public string LicenseXPath { get; set; }
    }
}
