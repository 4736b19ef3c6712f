using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Models
{
    /// <summary>
    /// A lookup table as the server describes it: its name, its dates and its columns.
    /// </summary>
    public class TableMetadata
    {
        public int ID { get; set; }
        public string TableName { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastModified { get; set; }
        public IList<TableColumn> Columns { get; set; } = new List<TableColumn>();
    }

    public class TableColumn
    {
        public string ColumnName { get; set; }
        public string ColumnType { get; set; }
        public bool Required { get; set; }
        public bool Unique { get; set; }
        public string DefaultValue { get; set; }
    }
}
