namespace PriraTor.Connectors.Shared.Core.Xml;

/// <summary>
/// Defines all known element types available in XML and HTML documents
/// </summary>
internal enum HtmlTagTypes
{
    /// <summary>
    /// An xml or html 'tag'/'node' element
    /// </summary>
    Node,

    /// <summary>
    /// An xml/html element containing text or characters
    /// </summary>
    Text,

    /// <summary>
    /// An xml/html element containing a comment
    /// </summary>
    Comment,

    /// <summary>
    /// An xml/html element declaring a [CDATA] tag
    /// </summary>
    Condition,

    /// <summary>
    /// An xml/html element declaring a script (e.g. JavaScript, etc). In most cases, the document parser places any code
    /// into this element type and does not parse any further (as it's untrusted script code)
    /// </summary>
    Script
}
