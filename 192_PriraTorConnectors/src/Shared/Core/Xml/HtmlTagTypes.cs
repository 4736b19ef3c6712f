namespace PriraTor.Connectors.Shared.Core.Xml
{
    /// <summary>
    /// Contains values that indicate the tag type https://html.spec.whatwg.org/multipage/parsing.html#parsing
    /// </summary>
    internal enum HtmlTagTypes
    {
        /// <summary>
        /// Node or tag in its simplest form
        /// </summary>
        Node,

        /// <summary>
        /// The text within a note 
        /// </summary>
        Text,

        /// <summary>
        /// Comment
        /// </summary>
        Comment,

        /// <summary>
        /// Conditional Comment
        /// </summary>
        Condition,

        /// <summary>
        /// Any script blocks
        /// </summary>
        Script
    }
}
