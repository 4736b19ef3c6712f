/*
 * Kinds of parsed HTML content: node, text, comment, condition or script.
 */
using PriraTor.Connectors.Shared.Core.IO;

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
