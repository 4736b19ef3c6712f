/*
 * Classifies HTML tags as node, text, comment, condition or script.
 */
namespace PriraTor.Connectors.Shared.Core.Xml;

enum HtmlTagTypes
{
    Node,
    Text,
    Comment,
    Condition,
    Script
}
