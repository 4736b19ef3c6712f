namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Represents an attribute sets row value.
    /// </summary>
    public class RowValue
    {
        /// <summary>
        ///     Gets the key value pairs in the row.
        /// </summary>
        public Dictionary<int, PrimitiveAttributeValue> Attributes { get; } = new Dictionary<int, PrimitiveAttributeValue>();
    }
}
