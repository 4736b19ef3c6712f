// Written for the build: splits a lookup-table query into SqlQueryTokenType tokens, for
// TableQueryValidator here and for the SQL Server module's SqlQueryTableNameReplacer. Joining the
// tokens' values gives back the query unchanged.
using System.Text;

namespace PriraTor.AuthorityServer.LookupTables
{
    public class SqlQueryToken
    {
        public SqlQueryToken(SqlQueryTokenType type, string value)
        {
            Type = type;
            Value = value;
        }

        public SqlQueryTokenType Type { get; }

        /// <summary>
        /// Settable, so a table name can be replaced in place.
        /// </summary>
        public string Value { get; set; }
    }

    public class SqlQueryTokeniser
    {
        /// <summary>
        /// A literal runs until whitespace, a parenthesis or a semicolon; quoted parts ('...',
        /// "..." and [...]) stay inside one literal whatever they contain.
        /// </summary>
        public List<SqlQueryToken> Tokenise(string sql_query)
        {
            var tokens = new List<SqlQueryToken>();
            var literal = new StringBuilder();
            int i = 0;

            void flush_literal()
            {
                if (literal.Length > 0)
                {
                    tokens.Add(new SqlQueryToken(SqlQueryTokenType.Literal, literal.ToString()));
                    literal.Clear();
                }
            }

            while (i < sql_query.Length)
            {
                char c = sql_query[i];
                if (char.IsWhiteSpace(c))
                {
                    flush_literal();
                    int start = i;
                    while (i < sql_query.Length && char.IsWhiteSpace(sql_query[i])) i++;
                    tokens.Add(new SqlQueryToken(SqlQueryTokenType.WhiteSpace, sql_query.Substring(start, i - start)));
                    continue;
                }
                if (c == '(' || c == ')')
                {
                    flush_literal();
                    tokens.Add(new SqlQueryToken(SqlQueryTokenType.Parantheses, c.ToString()));
                    i++;
                    continue;
                }
                if (c == ';')
                {
                    flush_literal();
                    tokens.Add(new SqlQueryToken(SqlQueryTokenType.Semicolon, ";"));
                    i++;
                    continue;
                }
                if (c == '\'' || c == '"' || c == '[')
                {
                    char close = c == '[' ? ']' : c;
                    literal.Append(c);
                    i++;
                    while (i < sql_query.Length)
                    {
                        literal.Append(sql_query[i]);
                        if (sql_query[i++] == close)
                        {
                            // A doubled quote inside the quoted part is an escaped quote.
                            if (close != ']' && i < sql_query.Length && sql_query[i] == close)
                            {
                                literal.Append(sql_query[i++]);
                                continue;
                            }
                            break;
                        }
                    }
                    continue;
                }
                literal.Append(c);
                i++;
            }
            flush_literal();
            return tokens;
        }
    }
}
