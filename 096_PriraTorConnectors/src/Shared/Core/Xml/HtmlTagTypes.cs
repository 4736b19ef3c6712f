/*
 * Kinds of node an HTML parse can yield, from elements to scripts.
 */
namespace PriraTor.Connectors.Shared.Core.Xml
{
	internal enum HtmlTagTypes
	{
		Node,
		Text,
		Comment,
		Condition,
		Script
	}
}
