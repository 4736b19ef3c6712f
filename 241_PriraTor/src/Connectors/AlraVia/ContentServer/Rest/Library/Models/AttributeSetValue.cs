namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Represents an attribute set value
    /// </summary>
    public class AttributeSetValue
    {
        /// <summary>
        ///     Gets the ID of the attribute set value.
        /// </summary>
        public required int Id { get; init; }

        /// <summary>
        ///     Gets the name of the attribute set.
        /// </summary>
        public required string Name { get; init; }

        /// <summary>
        ///     Gets the rows attribute set.
        /// </summary>
        public List<RowValue> Rows { get; } = new List<RowValue>();
    }
}
