namespace PriraTor.Connectors.Shared.Core.Xml;

/// <summary>
/// Indicates the type of a Html node
/// </summary>
internal enum HtmlTagTypes
{
    /// <summary>
    /// Lists the kinds of HTML node the parser distinguishes.
    /// </summary>
    Node,
    Text,
    Comment,
    Condition,
    Script
}
