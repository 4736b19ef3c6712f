/*
 * Carries a table name, query text and name/value parameters. A list of pairs allows duplicate
 * keys.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class ExecuteQueryRequest
    {
        public string TableName { get; set; }
        public string Query { get; set; }
        public List<KeyValuePair<string, string>> Parameters { get; set; }
    }
}
