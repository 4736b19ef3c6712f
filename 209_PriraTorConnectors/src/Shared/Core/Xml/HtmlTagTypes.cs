/*
 * Five categories for classifying HTML content, from Node to Script.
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
