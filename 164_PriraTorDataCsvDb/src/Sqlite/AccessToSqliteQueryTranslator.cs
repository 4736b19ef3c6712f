/*
 * Rewrites Access-style SQL into SQLite syntax by tokenizing the query, building a token tree and
 * editing that tree in place. One pass turns '+' into '||' in expressions that contain a
 * string-valued token. The other renames or extends calls to Len, Now, IIf and Val. If the query
 * yields no tokens, or neither pass changes anything, the input string is returned unchanged;
 * otherwise the tree's raw text is returned.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Data.Parsing;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.Data.CsvDb.Sqlite
{
    public class AccessToSqliteQueryTranslator : ISqlQueryTranslator
    {
        private readonly ILogger _logger;

        public AccessToSqliteQueryTranslator(ILogger logger)
        {
            _logger = logger;
        }

        public AccessToSqliteQueryTranslator() : this(NullLogger.Instance)
        {
        }

        public string Translate(string query)
        {
            var tokens = new SqlQueryTokenizer().Parse(query);
            
            // An empty token list leaves nothing to translate, so the original text comes back
            // without a tree being built.
            if (!tokens.Any())
            {
                return query;
            }

            var profiler_tree = new SqlTokenTreeBuilder().BuildTree(tokens);

            // Both passes always run because the sum evaluates both calls, and they edit the same
            // tree. The tree's text is used only when at least one edit was made, so an untouched
            // query keeps its exact original spelling.
            if (TranslateOperators(profiler_tree) + TranslateMethods(profiler_tree) > 0)
            {
                string translated_query = profiler_tree.RawValue;
                _logger.LogInformation($"translated query: {translated_query}");
                return translated_query;
            }

            return query;
        }


        /// <summary>
        /// Returns how many '+' operators were replaced, deciding per expression: in 'a' + b + 1
        /// the quoted literal makes both plus signs '||', giving 'a' || b || 1, while 1 + 2 is left
        /// alone.
        /// </summary>
        static int TranslateOperators(SqlTreeTokenSet tree)
        {
            int translated_operators = 0;

            foreach (var expression_token_set in SqlTreeExpressionExtractor.ExtractExpressionTokenSets(tree).ToArray())
            {
                // Positions are collected first and then overwritten one for one; a replacement
                // never changes the token count, so the collected indexes stay valid.
                var add_operator_indexes = Enumerable.Range(start: 0, expression_token_set.Tokens.Count).Where(i =>
                {
                    var operator_token = expression_token_set.Tokens[i] as SqlOperatorToken;
                    return operator_token != null && operator_token.RawValue == "+";
                }).ToArray();

                if (add_operator_indexes.Any())
                {
                    bool has_string_token = expression_token_set.Tokens.Any(t => IsStringResultToken(t));

                    if (has_string_token)
                    {
                        foreach (int index_to_change in add_operator_indexes)
                        {
                            expression_token_set.Tokens[index_to_change] = new SqlOperatorToken("||");
                        }
                        translated_operators += add_operator_indexes.Length;
                    }
                }
            }

            return translated_operators;
        }

        /// <summary>
        /// A token counts as string-valued if it is a single-quoted literal or a call to one of the
        /// string functions below, matched by lower-casing the name; tokens with other quote
        /// characters do not count.
        /// </summary>
        static bool IsStringResultToken(SqlToken token)
        {
            if (token is SqlQuotedToken sqlQuoteToken && sqlQuoteToken.OpeningQuote == '\'')
            {
                return true;
            }

            if (token is SqlTreeMethodToken methodToken && LowerStringMethodNames.Contains(methodToken.MethodName.ToLower()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Built lazily on first use. Names are stored in lower case to match the ToLower
        /// comparison.
        /// </summary>
        static HashSet<string> _lowerStringMethodNames = null;

        static HashSet<string> LowerStringMethodNames
        {
            get
            {
                return _lowerStringMethodNames ?? (_lowerStringMethodNames = new HashSet<string>() {
                    "substr", 
                    "trim", 
                    "ltrim", 
                    "rtrim", 
                    "replace", 
                    "upper",
                    "lower",
                });
            }
        }

        /// <summary>
        /// Edits matching method tokens in place and returns how many changed. Names are matched
        /// case-insensitively and the replacement names are written in upper case.
        /// </summary>
        static int TranslateMethods(SqlTreeTokenSet tree)
        {
            int translated_methods = 0;

            foreach (var method_token in SqlTreeMethodExtractor.ExtractMethodTokens(tree))
            {
                var lower_method_name = method_token.MethodName.ToLower();

                // Len(x) becomes LENGTH(x), with its arguments untouched.
                if (lower_method_name == "len")
                {
                    method_token.MethodName = "LENGTH";
                    translated_methods++;
                }

                else if (lower_method_name == "now")
                {
                    // now() becomes DATETIME('now', 'localtime').
                    method_token.MethodName = "DATETIME";
                    // Both new argument sets are appended after any existing arguments; the
                    // whitespace token in the second one supplies the space after the comma.
                    method_token.MethodParams.TokenSets.Add(
                        new SqlTreeTokenSet(new SqlToken[] { new SqlQuotedToken("'now'", '\'', '\'') })
                    );
                    method_token.MethodParams.TokenSets.Add(
                        new SqlTreeTokenSet(new SqlToken[] { new SqlWhitespaceToken(" "), new SqlQuotedToken("'localtime'", '\'', '\'') })
                    );

                    translated_methods++;
                }

                else if (lower_method_name == "iif" && method_token.MethodParams.TokenSets.Count == 2)
                {
                    method_token.MethodParams.TokenSets.Add(
                        new SqlTreeTokenSet(new SqlToken[] { new SqlWhitespaceToken(" "), new SqlUnquotedValueToken("''") })
                    );
                    translated_methods++;
                }

                else if (lower_method_name == "val")
                {
                    // Val(x) becomes CAST(x AS REAL): AS REAL is appended to the last argument,
                    // whose set is replaced by a new one rather than edited. A Val call with no
                    // arguments is skipped and not counted.
                    int last_token_set_index = method_token.MethodParams.TokenSets.Count - 1;
                    
                    if (last_token_set_index > -1)
                    {
                        var token_set = method_token.MethodParams.TokenSets[last_token_set_index];
                        var additional_tokens = new SqlToken[] 
                        { 
                            new SqlWhitespaceToken(" "), 
                            new SqlUnquotedValueToken("AS"), 
                            new SqlWhitespaceToken(" "), 
                            new SqlUnquotedValueToken("REAL") 
                        };

                        method_token.MethodParams.TokenSets[last_token_set_index] = new SqlTreeTokenSet(
                            token_set.Tokens.Concat(additional_tokens).ToArray()
                        );

                        method_token.MethodName = "CAST";
                        translated_methods++;
                    }
                }
            }

            return translated_methods;
        }
    }
}
