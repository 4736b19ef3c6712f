/*
 * Tree node for a delimited list of token sets, rebuilding its text as the open symbol, the sets
 * joined by the separator, and then the close symbol.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.Parsing
{
    public class SqlTreeTokenGroup : SqlToken, ISqlTreeGroupToken
    {
        private readonly List<SqlTreeTokenSet> _tokenSets;
        /// <summary>
        /// Returns the live list, which the tree builder appends to and removes from.
        /// </summary>
        public IList<SqlTreeTokenSet> TokenSets
        {
            get { return (_tokenSets); }
        }

        private readonly string _openSymbol;
        private readonly string _closeSymbol ;
        private readonly string _separator;

        public SqlTreeTokenGroup(string open_symbol, string close_symbol, string separator, params SqlTreeTokenSet[] sets)
        {
            _tokenSets = sets.ToList();
            _openSymbol = open_symbol;
            _closeSymbol = close_symbol;
            _separator = separator;
        }

        public override string RawValue
        {
            // Separators are not stored in the sets; for "(a, b)" the sets are [a] and [ b], and
            // joining them with "," rebuilds the original because the whitespace token stays in
            // the second set.
            get { return(_openSymbol + string.Join(_separator, _tokenSets.Select(t => t.RawValue)) + _closeSymbol);}
        }
    }
}
