/*
 * Describes one search condition: a column, a value with its type, the column type and case
 * sensitivity.
 */
using System;

namespace ValsaRo.Library.Models
{
    public class SearchProperty
    {
        public Type Type { get; set; }

        public object Value { get; set; }

        public string ColumnName { get; set; }

        public Type ColumnType { get; set; }

        public bool CaseSensitive { get; set; }
    }
}
