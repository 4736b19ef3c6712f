/*
 * Yields every method token in a tree, depth first, including methods nested in other methods'
 * arguments or in parenthesised groups.
 */
using System.Collections.Generic;

namespace PriraTor.Data.Parsing
{
    public class SqlTreeMethodExtractor
    {
        public static IEnumerable<SqlTreeMethodToken> ExtractMethodTokens(SqlTreeTokenSet token_set)
        {
            foreach (var token in token_set.Tokens)
            {
                var method = token as SqlTreeMethodToken;
                // A method token is also a group token, so after it is yielded the next check
                // descends into its parameters; for f(g(x)) both are yielded, f first.
                if (method != null)
                {
                    yield return (method);
                }
                var group = token as ISqlTreeGroupToken;
                if (group != null)
                {
                    foreach (var mt in ExtractMethodTokens(group))
                    {
                        yield return (mt);
                    }
                }
            }
        }

        public static IEnumerable<SqlTreeMethodToken> ExtractMethodTokens(ISqlTreeGroupToken token_group)
        {
            foreach (var token_set in token_group.TokenSets)
            {
                foreach (var mt in ExtractMethodTokens(token_set))
                {
                    yield return (mt);
                }
            }
        }

    }
}
