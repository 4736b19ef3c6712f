namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Describes the value of a Content Server category.
    /// </summary>
    public class CategoryValue
    {
        /// <summary>
        ///     Gets the name of the category.
        /// </summary>
        public required string Name { get; init; }

        /// <summary>
        ///     Gets the version of the category.
        /// </summary>
        public required int Version { get; init; }

        /// <summary>
        ///     Gets the ID of the category.
        /// </summary>
        public required long Id { get; init; }

        /// <summary>
        ///     Gets the value of the attribute sets.
        /// </summary>
        public Dictionary<int, AttributeSetValue> AttributeSets { get; } = new Dictionary<int, AttributeSetValue>();

        /// <summary>
        ///     Get the attributes.
        /// </summary>
        public Dictionary<int, PrimitiveAttributeValue> Attributes { get; } = new Dictionary<int, PrimitiveAttributeValue>();
    }
}
