/*
 * Renames one table in a SQL query. It tokenises the query, finds the name that directly follows
 * FROM, INSERT INTO or UPDATE, rewrites that token in place, then joins every token's value back
 * into a string. The queue holds the same token objects as the list, so edits made while walking
 * the queue show up in the rebuilt text. All other text, including whitespace, comes back
 * unchanged.
 */
using System.Collections.Generic;
using System.Text;
using PriraTor.AuthorityServer.LookupTables;

namespace PriraTor.AuthorityServer.Persistence.SqlServer
{
    internal class SqlQueryTableNameReplacer
    {
        public string Replace(string sql_query, string table_name, string replace_with)
        {            
            var tokeniser = new SqlQueryTokeniser();
            var tokens = tokeniser.Tokenise(sql_query);

            // Build a queue to make walking through the tokens easier
            var token_q = new Queue<SqlQueryToken>(tokens);
            while (token_q.TryDequeue(out var token))
            {
                // Only a literal token can start a keyword match.
                if (token.Type != SqlQueryTokenType.Literal) { continue; }

                switch (token.Value.ToUpperInvariant())
                {
                    case "FROM":
                        // Each check consumes the token it tests, so a failed pattern resumes
                        // after that token instead of re-reading it; exactly one whitespace token
                        // must separate the keyword from the name.
                        if ( ! (token_q.TryDequeue(out token) && token.Type == SqlQueryTokenType.WhiteSpace) ) { continue; }
                        if ( ! (token_q.TryDequeue(out token) && token.Type == SqlQueryTokenType.Literal) ) { continue; }

                        // Only the name right after the keyword is looked at; tables after JOIN or
                        // further along a comma list are left as they are.
                        ReplaceTableNameIfMatch(token, table_name, replace_with);
                        break;
                    case "INSERT":
                        if ( ! (token_q.TryDequeue(out token) && token.Type == SqlQueryTokenType.WhiteSpace) ) { continue; }
                        if ( ! (token_q.TryDequeue(out token) && token.Type == SqlQueryTokenType.Literal) ) { continue; } // should be INTO
                        // The keyword switch upper-cases invariantly, but INTO is compared in the
                        // current culture, ignoring case.
                        if ( ! token.Value.Equals("INTO", System.StringComparison.CurrentCultureIgnoreCase) ) { continue; }
                        if ( ! (token_q.TryDequeue(out token) && token.Type == SqlQueryTokenType.WhiteSpace) ) { continue; }
                        if ( ! (token_q.TryDequeue(out token) && token.Type == SqlQueryTokenType.Literal) ) { continue; }
                        
                        ReplaceTableNameIfMatch(token, table_name, replace_with);                        
                        
                        break;
                    case "UPDATE":
                        if ( ! (token_q.TryDequeue(out token) && token.Type == SqlQueryTokenType.WhiteSpace) ) { continue; }
                        if ( ! (token_q.TryDequeue(out token) && token.Type == SqlQueryTokenType.Literal) ) { continue; }

                        ReplaceTableNameIfMatch(token, table_name, replace_with);
                        break;
                    default:
                        break;
                }                
            }

            // Now compose all the tokens again, but with the table names updated
            var sb = new StringBuilder();
            foreach (var token in tokens)
            {
                sb.Append(token.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Compares the name in the current culture, ignoring case, and keeps the original
        /// delimiter style. Example: with table_name Orders and replace_with Orders_tmp, "[orders]"
        /// becomes "[Orders_tmp]" and a bare orders becomes Orders_tmp.
        /// </summary>
        private static void ReplaceTableNameIfMatch(SqlQueryToken token, string table_name, string replace_with)
        {            
            // Need to look for SQL Server quoting styles [] and ""
            if (token.Value.StartsWith('[') && token.Value.EndsWith(']'))
            {
                if (token.Value.Substring(1, token.Value.Length - 2).Equals(table_name, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    token.Value = $"[{replace_with}]"; // square brackets are the preferred delimiters
                    return;
                }
            }
            else if (token.Value.StartsWith('"') && token.Value.EndsWith('"'))
            {
                if (token.Value.Substring(1, token.Value.Length - 2).Equals(table_name, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    token.Value = $"\"{replace_with}\"";
                    return;
                }
            }
            else if (token.Value.Equals(table_name, System.StringComparison.CurrentCultureIgnoreCase))
            {
                token.Value = replace_with;
            }
        }
    }
}
