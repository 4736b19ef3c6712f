namespace PriraTor.Connectors.IxlevanAuthority.UI.WPF.ViewModels
{
    /// <summary>
    /// Contains, StartsWith and EndsWith are offered only for string fields, and Equals only for
    /// integer fields.
    /// </summary>
    internal enum SearchOperatorTypes
    {
        Contains,
        StartsWith,
        EndsWith,
        Equals,
    }

    /// <summary>
    /// Represents a search operator.
    /// </summary>
    internal class SearchOperator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchOperator"/> class.
        /// </summary>
        /// <param name="name">The search operator name.</param>
        /// <param name="caption">The caption or label for the search operator.</param>
        /// <param name="type">The data type for the operator.</param>
        public SearchOperator(string name, string caption, SearchOperatorTypes type)
        {
            // Type alone selects the filter expression that is written; Name and Caption are not
            // read when the query is built.
            Name = name;
            Caption = caption;
            Type = type;
        }

        /// <summary>
        /// Gets the caption or label for the search operator.
        /// </summary>
        public string Caption { get; }

        /// <summary>
        /// Gets the search operator name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the data type for the operator.
        /// </summary>
        public SearchOperatorTypes Type { get; }
    }
}
