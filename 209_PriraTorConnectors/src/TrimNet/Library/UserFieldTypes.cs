/*
 * Eleven value kinds a user-defined field can hold, from String to Xml.
 */
namespace PriraTor.Connectors.TrimNet.Library
{
	public enum UserFieldTypes
	{
		String,
		Number,
		Boolean,
		Date,
		DateTime,
		Decimal,
		Text,
		Currency,
		Object,
		BigNumber,
		Xml
	}
}
