/*
 * Row of [$$Tables]: an integer key, a unique table name, and creation and last-modified times.
 */
using System;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables.Models
{
    public class TableDto
    {
        public int Id { get; set; }
        public string TableName { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastModified { get; set; }
    }
}
