/*
 * Holds the settings of a database search, including its list of column configurations, and can
 * copy them so the copy's columns are independent.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models;

/// <summary>
/// Defines how a database search is to be performed and behave.
/// </summary>
public sealed class DbSearchConfiguration
{
    public DbSearchConfiguration DeepClone()
    {
        var clone = (DbSearchConfiguration)MemberwiseClone();
        // MemberwiseClone shares the Columns list, so it is replaced with a new list of cloned
        // columns; otherwise edits to the copy's columns would change the original.
        clone.Columns = Columns.Select(column => column.DeepClone()).ToList();

        return clone;
    }

    public bool AllowMultiSelect { get; set; }
    public bool AllowEditCellValues { get; set; }
    public string ColumnDelimiter { get; set; } = string.Empty;
    public List<DbSearchColumnConfiguration> Columns { get; set; } = new();
    public string DateDelimiter { get; set; } = "#";
    public bool HideLockedSearchCriteria { get; set; }
    public bool HideSearchCriteriaAndRunSearch { get; set; }
    public int MaxRows { get; set; }
    public bool ResultsInSearchOrder { get; set; }
    public string RowDelimiter { get; set; } = string.Empty;
    public string SearchTitle { get; set; } = "Search for ";
}
