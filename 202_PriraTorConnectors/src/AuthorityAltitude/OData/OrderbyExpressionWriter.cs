/*
 * Builds the text of an OData $orderby expression by appending property and direction pairs in the
 * order the caller writes them. The caller must call WriteDelimiter between pairs to get "A asc,B
 * desc".
 */
using System.Text;

namespace PriraTor.Connectors.AuthorityAltitude.OData
{
    internal class OrderbyExpressionWriter
    {
        private readonly StringBuilder _stringBuilder;

        public OrderbyExpressionWriter(string value = null)
        {
            // An optional starting value lets the writer continue an existing expression; null
            // starts empty.
            _stringBuilder = new StringBuilder(value);
        }

        public void WriteDelimiter()
        {
            _stringBuilder.Append(",");
        }

        public void WritePropertyAndOrder(string property, SortOrder sort_order)
        {
            _stringBuilder.Append(property);
            _stringBuilder.Append(" ");
            switch (sort_order)
            {
                case SortOrder.Ascending:
                    _stringBuilder.Append("asc");
                    break;
                case SortOrder.Descending:
                    _stringBuilder.Append("desc");
                    break;
                // Any other SortOrder writes the property with a trailing space and no direction,
                // for example "Name ".
                default:
                    break;
            }
        }

        public string Text => _stringBuilder.ToString();
    }
}
