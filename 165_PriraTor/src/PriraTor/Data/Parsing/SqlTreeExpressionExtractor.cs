/*
 * Yields, depth first, every token set in a tree that directly contains an operator token,
 * descending into plain groups and method parameter groups alike.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.Parsing
{
    public class SqlTreeExpressionExtractor
    {
        public static IEnumerable<SqlTreeTokenSet> ExtractExpressionTokenSets(SqlTreeTokenSet token_set)
        {
            // A set is yielded before its nested sets, so a set with operators both at its own
            // level and inside a group yields both.
            if (token_set.Tokens.Any(t => t is SqlOperatorToken))
            {
                yield return (token_set);
            }
            foreach (var token in token_set.Tokens)
            {
                var group = token as ISqlTreeGroupToken;
                if (group != null)
                {
                    foreach (var ts in ExtractExpressionTokenSets(group))
                    {
                        yield return (ts);
                    }
                }
            }
        }

        /// <summary>
        /// Overload for groups: visits each comma-separated set in order.
        /// </summary>
        public static IEnumerable<SqlTreeTokenSet> ExtractExpressionTokenSets(ISqlTreeGroupToken token_group)
        {
            foreach (var token_set in token_group.TokenSets)
            {
                foreach (var ts in ExtractExpressionTokenSets(token_set))
                {
                    yield return (ts);
                }
            }
        }

    }
}
