/*
 * Maps the mwResponse XML returned by addCard. responseCode must parse as an int or XmlSerializer
 * throws, and 0 is the value AddCardBrowseProvider treats as success.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.MerchantWarrior.Library.Models;

[XmlRoot("mwResponse")]
public class AddCardResponse
{
	[XmlElement("responseCode")]
	public int ResponseCode { get; set; }

	[XmlElement("responseMessage")]
	public string ResponseMessage { get; set; }

	[XmlElement("cardID")]
	public string CardId { get; set; }

	[XmlElement("cardKey")]
	public string CardKey { get; set; }

	[XmlElement("ivrCardID")]
	public string IvrCardId { get; set; }

	[XmlElement("cardNumber")]
	public string CardNumber { get; set; }
}
