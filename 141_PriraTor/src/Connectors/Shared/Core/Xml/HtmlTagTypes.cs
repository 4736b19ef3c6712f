namespace PriraTor.Connectors.Shared.Core.Xml;

/// <summary>
///     Defines the HTML Tag types
/// </summary>
internal enum HtmlTagTypes
{
    /// <summary>
    ///     The current tag is a normal Node Tag
    /// </summary>
    Node = 0,

    /// <summary>
    ///     The current tag is a <![CDATA[<![CDATA[ ... ]]>]]> Tag
    /// </summary>
    Text,

    /// <summary>
    ///     The current tag is a <![CDATA[ <!-- ... --> ]]> Tag
    /// </summary>
    Comment,

    /// <summary>
    ///     The current tag is a <![CDATA[<![ ]]> Tag
    /// </summary>
    Condition,

    /// <summary>
    ///     This current tag is a <![CDATA[<?  ]]> Tag
    /// </summary>
    Script
}
