/*
 * Pairs SQL text with its parameter list; the constructor starts that list empty rather than null.
 */
using System.Collections.Generic;

namespace ValsaRo.Library.Models
{
    public class Query
    {
        public Query()
        {
            SqlParameters = new List<QueryParameter>();
        }

        public string SqlQuery { get; set; }

        public List<QueryParameter> SqlParameters { get; set; }
    }
}
