// Written for the build: TablesController.QueryTables validates a query before it runs and turns a
// rejection (an exception) into a failure result. A query on the lookup tables is one SELECT
// statement.
namespace PriraTor.AuthorityServer.LookupTables
{
    public class TableQueryValidator
    {
        public void Validate(string query, string table_name)
        {
            if (string.IsNullOrWhiteSpace(table_name))
                throw new ArgumentException("A table name is required");

            if (string.IsNullOrWhiteSpace(query))
                throw new ArgumentException("A query is required");

            var tokens = new SqlQueryTokeniser().Tokenise(query)
                .Where(t => t.Type != SqlQueryTokenType.WhiteSpace)
                .ToList();

            if (!tokens[0].Value.Equals("SELECT", StringComparison.InvariantCultureIgnoreCase))
                throw new ArgumentException("Only SELECT queries are allowed");

            // One statement only: a semicolon may only close the query.
            var semicolon = tokens.FindIndex(t => t.Type == SqlQueryTokenType.Semicolon);
            if (semicolon > -1 && semicolon < tokens.Count - 1)
                throw new ArgumentException("Only a single statement is allowed");
        }
    }
}
