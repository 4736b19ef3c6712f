/*
 * Kinds of node that appear in parsed HTML markup.
 */
namespace PriraTor.Connectors.Shared.Core.Xml;

enum HtmlTagTypes
{
    Node,
    Text,
    Comment,
    Condition,
    Script,
}
