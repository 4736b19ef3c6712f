/*
 * Holds the editable settings of one input column of a grid. CreateNew builds a column with
 * default format, no validation and no word locations.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
#pragma warning disable IDE0130

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

internal class GridInputColumnViewModel
{
    public required string      Name              { get; set; }
    public          string      Description       { get; set; } = string.Empty;
    public          string      DisplayName       { get; set; } = string.Empty;
    /// <summary>
    /// Index of the output column this input column feeds. CreateNew sets it to the same index used
    /// for the name.
    /// </summary>
    public required int         OutputColumnIndex { get; set; }
    public required GridCellFormatViewModel FormatType { get; set; }
    public          ColumnValidationTypes   ValueValidationType { get; set; }
    public          string                  ValueValidationText { get; set; } = string.Empty;
    public          bool                    UseReplaceRegexes { get; set; }
    public          string                  ReplaceRegexes { get; set; } = string.Empty;
    public          string                  IgnoreRowPattern { get; set; } = string.Empty;
    public required List<decimal>           WordLocations { get; set; }
    public          string                  GridBottomPattern { get; set; } = string.Empty;

    /// <summary>
    /// The index is zero-based and the name one-based. For example, column_index 0 gives Name
    /// "Column 1" and OutputColumnIndex 0. The format accepts any value with an empty regex, and
    /// WordLocations starts as a new empty list.
    /// </summary>
    public static GridInputColumnViewModel CreateNew(int column_index) =>
        new GridInputColumnViewModel
        {
            Name = $"Column {column_index + 1}",
            OutputColumnIndex = column_index,
            FormatType = new GridCellFormatViewModel
                         {
                             CellFormatType = CellFormatTypes.Any,
                             ValidationRegex = string.Empty
                         },
            ValueValidationType = ColumnValidationTypes.None,
            UseReplaceRegexes = false,
            WordLocations = new List<decimal>()
        };
}
