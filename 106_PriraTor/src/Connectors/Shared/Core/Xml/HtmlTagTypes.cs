/*
 * Categories of HTML tag: node, text, comment, condition and script.
 */
namespace PriraTor.Connectors.Shared.Core.Xml
{
    internal enum HtmlTagTypes
    {
        Node,
        Text,
        Comment,
        Condition,
        Script,
    }
}
