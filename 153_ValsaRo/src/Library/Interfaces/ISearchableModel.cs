/*
 * Lets a model supply its table name, column names, and its search and filter properties for
 * querying.
 */
using System.Collections.Generic;
using ValsaRo.Library.Models;

namespace ValsaRo.Library.Interfaces
{
    public interface ISearchableModel
    {
        List<SearchProperty> GetSearchProperties();
        List<string> GetColumnNames();
        string GetTableName();
        List<SearchProperty> GetFilterProperties();
    }
}
