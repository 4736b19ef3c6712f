/*
 * Converts the flat token list into a tree in which parenthesised sections become groups and a
 * value followed by an opening parenthesis becomes a method call. A stack holds the open groups,
 * current_set is the set receiving tokens, and commas start a new set in the innermost group.
 * Closing a group drops an empty last set.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.Parsing
{
    public class SqlTokenTreeBuilder
    {
        public SqlTreeTokenSet BuildTree(IList<SqlToken> tokens)
        {
            var root_token_set = new SqlTreeTokenSet();

            var current_set = root_token_set;
            var group_stack = new Stack<SqlTreeTokenGroup>();

            for (int i = 0; i < tokens.Count; i++)
            {
                var current_token = tokens[i];

                if (current_token is SqlUnquotedValueToken)
                {
                    // The lookahead requires at least two more tokens after the value, so a value
                    // followed by "(" as the very last token is not made a method, and the "("
                    // opens a plain group.
                    if (i < (tokens.Count - 2))
                    {
                        var next_token = tokens[i + 1] as SqlGroupingToken;
                        if (next_token != null && next_token.RawValue == "(")
                        {
                            // The parameter group is pushed like a plain group, so its ")" is
                            // handled by the same branch; i++ skips the "(" already consumed. For
                            // example, COUNT(a, b) gives a method token with sets [a] and [ b].
                            group_stack.Push(new SqlTreeTokenGroup("(", ")", ",", new SqlTreeTokenSet()));
                            var method_token = new SqlTreeMethodToken(current_token.RawValue, group_stack.Peek());
                            current_set.Tokens.Add(method_token);
                            current_set = method_token.MethodParams.TokenSets.First();
                            i++;
                            continue;
                        }
                    }
                    current_set.Tokens.Add(current_token);
                }
                else if (current_token is SqlGroupingToken && current_token.RawValue == ")")
                {
                    // An unmatched ")" makes Pop throw InvalidOperationException on the empty
                    // stack.
                    var group = group_stack.Pop();
                    var tokenset = group.TokenSets.Last();
                    // For f() the single empty set is removed, leaving no sets, and RawValue still
                    // rebuilds as f().
                    if (!tokenset.Tokens.Any())
                    {
                        group.TokenSets.Remove(tokenset);
                    }
                    // Returns to the enclosing group's last set, where tokens before this group
                    // were being added.
                    if (group_stack.Any())
                    {
                        current_set = group_stack.Peek().TokenSets.Last();
                    }
                    else
                    {
                        current_set = root_token_set;
                    }
                }
                else if (current_token is SqlGroupingToken && current_token.RawValue == "(")
                {
                    var group = new SqlTreeTokenGroup("(", ")", ",", new SqlTreeTokenSet());
                    group_stack.Push(group);
                    current_set.Tokens.Add(group);
                    current_set = group.TokenSets.First();
                }
                else if (current_token is SqlGroupSeparatorToken && group_stack.Any())
                {
                    // A comma outside any group falls through to the last branch and stays an
                    // ordinary token.
                    current_set = new SqlTreeTokenSet();
                    group_stack.Peek().TokenSets.Add(current_set);
                }
                else
                {
                    current_set.Tokens.Add(current_token);
                }
            }
            return (root_token_set);
        }
    }
}
