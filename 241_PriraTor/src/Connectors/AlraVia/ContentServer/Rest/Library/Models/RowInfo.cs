namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Describes a row in an Content Server attribute set.
    /// </summary>
    public class RowInfo
    {
        /// <summary>
        ///     Gets or sets the attributes of the row.
        /// </summary>
        public AttributeInfo[] Attributes { get; set; }

        /// <summary>
        ///     Finds the attribute with the given name
        /// </summary>
        /// <param name="name">
        ///     Name of the attribute to find.
        /// </param>
        /// <returns>
        ///     The attribute with the given name, or null if it do not exist.
        /// </returns>
        public AttributeInfo FindAttributeByName(string name)
        {
            // Same rule as the category lookup: case-insensitive on DisplayName, first match wins,
            // and null when the row has no attributes.
            return Attributes?.FirstOrDefault(_ => string.Equals(_.DisplayName, name, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
