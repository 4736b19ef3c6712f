namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Describes an attribute's value in a Content Server category.
    /// </summary>
    public class PrimitiveAttributeValue
    {
        /// <summary>
        ///     Gets the ID of the attribute.
        /// </summary>
        public required int Id { get; init; }

        /// <summary>
        ///     Gets the name of the attribute.
        /// </summary>
        public required string Name { get; init; }

        /// <summary>
        ///     Gets or sets the value of the attribute as an native type.
        /// </summary>
        public object Value { get; set; }
    }
}
