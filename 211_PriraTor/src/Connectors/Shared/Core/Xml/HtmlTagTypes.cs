/*
 * Classifies HTML parse nodes as Node, Text, Comment, Condition or Script.
 */
namespace PriraTor.Connectors.Shared.Core.Xml
{
	enum HtmlTagTypes {
		Node,
		Text,
		Comment,
		Condition,
		Script
	}
}
