/*
 * Response shape for one table's data: the column names, each row as a string dictionary, and two
 * timestamps.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models
{
    public class AuthorityServerTableDataResponse
    {
        public DateTime LastUpdated { get; set; }
        public DateTime LocalFileCreated { get; set; }
        public IEnumerable<string> Columns { get; set; }
        public IEnumerable<Dictionary<string, string>> Rows { get; set; }
    }
}
