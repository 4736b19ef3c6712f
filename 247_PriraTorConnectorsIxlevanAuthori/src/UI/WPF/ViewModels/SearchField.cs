namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    /// <summary>
    /// Defines the data type for a search field.
    /// </summary>
    internal enum FieldDataTypes
    {
        /// <summary>
        /// String fields allow text matching with a not-null guard; Integer fields allow only
        /// Equals on a parsed number.
        /// </summary>
        String,
        Integer,
    }

    /// <summary>
    /// Represents a field that can be searched on.
    /// </summary>
    internal class SearchField
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchField"/> class.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="caption">The caption or label for the field.</param>
        /// <param name="type">The data type for the field.</param>
        public SearchField(string name, string caption, FieldDataTypes type)
        {
            // Name is an entity property path, with dots allowed, and becomes the OData property
            // in the filter after dots are replaced by slashes.
            Name = name;
            Caption = caption;
            DataType = type;
        }

        /// <summary>
        /// Gets the caption or label for the field.
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// Gets the field name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the data type for the field.
        /// </summary>
        public FieldDataTypes DataType { get; }
    }
}
