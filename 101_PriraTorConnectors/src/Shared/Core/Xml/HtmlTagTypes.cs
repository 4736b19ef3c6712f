namespace PriraTor.Connectors.Shared.Core.Xml
{
    /// <summary>
    /// HtmlTag types.
    /// </summary>
    internal enum HtmlTagTypes
    {
        /// <summary>
        /// Node record type.
        /// </summary>
        Node,

        /// <summary>
        /// Text record type.
        /// </summary>
        Text,

        /// <summary>
        /// Comment record type.
        /// </summary>
        Comment,

        /// <summary>
        /// Conditional record type.
        /// </summary>
        Condition,

        /// <summary>
        /// Script record type.
        /// </summary>
        Script
    }
}
