/*
 * Enumerates the ten kinds of property value the library distinguishes.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library;

public enum PropertyTypes
{
	Boolean,

	Currency,

	Date,

	Email,

	Float,

	Integer,

	Menu,

	String,

	Text,

	Url
}
