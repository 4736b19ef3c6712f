/*
 * Categories of parsed HTML content: Node, Text, Comment, Condition and Script.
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
