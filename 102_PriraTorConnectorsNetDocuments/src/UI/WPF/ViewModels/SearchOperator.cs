namespace PriraTor.Connectors.NetDocuments.UI.WPF.ViewModels
{
using Common.Search;

    /// <summary>
    /// Provides search operators.
    /// </summary>
    internal class SearchOperator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchOperator"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="caption">The caption.</param>
        /// <param name="type">The type.</param>
        public SearchOperator(string name, string caption, SearchOperatorTypes type)
        {
            // Name and Caption may differ, as in "StartsWith" and "Starts With"; Type is what a
            // search statement uses.
            this.Name = name;
            this.Caption = caption;
            this.Type = type;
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
        public SearchOperatorTypes Type { get; }
    }
}
