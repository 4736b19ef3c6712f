/*
 * Enumerates kinds of HTML tag, with Node as zero, the default.
 */
namespace PriraTor.Connectors.Shared.Core.Xml {
	internal enum HtmlTagTypes { Node, Text, Comment, Condition, Script }
}
