/*
 * Reads a rootFolder element's text content as a folder Id string.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	[XmlRoot("rootFolder")]
	public class RootFolder
	{
		[XmlText]
		public string Id { get; set; }
	}
}
