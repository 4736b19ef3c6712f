/*
 * Ordered token list forming one set in the tree; RawValue concatenates its members' text, and
 * Tokens exposes the live list that the tree builder appends to.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.Parsing
{
    public class SqlTreeTokenSet : SqlToken
    {
        private readonly List<SqlToken> _tokens;

        public SqlTreeTokenSet(params SqlToken[] tokens)
        {
            _tokens = tokens.ToList();
        }

        public IList<SqlToken> Tokens
        {
            get { return (_tokens); }
        }

        public override string RawValue
        {
            get { return(string.Join(string.Empty, _tokens.Select(t => t.RawValue))); } 
        }
    }
}
