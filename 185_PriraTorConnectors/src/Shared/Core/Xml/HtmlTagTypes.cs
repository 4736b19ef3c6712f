/*
 * Classifies HTML content as element nodes, text, comments, conditions or scripts; Node is the
 * default.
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
