namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Library.Models
{
    /// <summary>
    ///     Describes a Content Server category.
    /// </summary>
    public class CategoryInfo
    {
        /// <summary>
        ///     Gets or sets the name of the category.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the version of the category.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        ///     Gets or sets the ID of the category.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        ///     Gets or sets the attributes of the category.
        /// </summary>
        public List<AttributeInfo> Attributes { get; set; }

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
            // Matches on display name ignoring case under the invariant culture, so "Title" and
            // "TITLE" are the same; the first match wins if names repeat, and a null Attributes
            // list returns null.
            return Attributes?.FirstOrDefault(_ => string.Equals(_.DisplayName, name, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
