using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Flex.Library.Models
{
	/// <summary>
	/// The owner is carried as a bare string, not as a nested user element.
	/// </summary>
	[XmlRoot("Owned")]
	public class Owned
	{
        [XmlElement("owner")]
        public string Owner { get; set; }
	}
}
