using System;
using System.Text;

#nullable enable

namespace PriraTor.Connectors.IxlevanAuthority.OData
{
    /// <summary>
    /// Builds an OData orderby expression.
    /// </summary>
    internal class OrderbyExpressionWriter
    {
        #region Fields

        private readonly StringBuilder _stringBuilder;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderbyExpressionWriter"/> class with the
        /// specified initial value.
        /// </summary>
        /// <param name="value">
        /// The initial value.
        /// </param>
        public OrderbyExpressionWriter(string? value = null)
        {
            _stringBuilder = new StringBuilder(value);
        }

        #endregion Constructors

        #region Write methods

        /// <summary>
        /// Writes a bare comma. Call it between pairs, for example "Code asc,Name desc".
        /// </summary>
        public void WriteDelimiter()
        {
            _stringBuilder.Append(",");
        }
        /// <summary>
        /// Each call writes one property and its direction. The property name is not escaped.
        /// </summary>
        public void WritePropertyAndOrder(string property, SortOrder sort_order)
        {
            _stringBuilder.Append(property);
            _stringBuilder.Append(" ");
            // A sort order not listed leaves the property followed by a single trailing space.
            switch(sort_order)
            {
                case SortOrder.Ascending:
                    _stringBuilder.Append("asc");
                    break;

                case SortOrder.Descending:
                    _stringBuilder.Append("desc");
                    break;
            }
        }

        #endregion Write methods

        #region Properties

        /// <summary>
        /// Gets the orderby expression as text.
        /// </summary>
        /// <value>
        /// The expression text.
        /// </value>
        public String Text { get { return _stringBuilder.ToString(); } }

        #endregion Properties
    }
}
