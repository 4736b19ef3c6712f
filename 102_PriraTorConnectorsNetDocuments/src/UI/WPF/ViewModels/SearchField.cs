namespace PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels
{
using Common.Search;

    /// <summary>
    /// Provides search fields.
    /// </summary>
    internal class SearchField
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchField"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="type">The type.</param>
        public SearchField(string name, string caption, FieldDataTypes type)
        {
            // Name is the key matched against query fields and form settings; Caption is only the
            // visible text.
            this.Name = name;
            this.Caption = caption;
            this.DataType = type;
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>
        /// The caption.
        /// </value>
        public string Caption { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public FieldDataTypes DataType { get; }
    }
}
