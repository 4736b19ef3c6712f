/*
 * Holds the editable settings of one output column. These cover where its value comes from
 * (template, static value, lookup or SQL), its default, replace regexes and format, total and
 * value validation, search and integration settings, confidence handling, and aggregation.
 * CreateNew gives every required member a default. DeepClone copies the column and replaces the
 * nested data source, search and format objects with copies, so edits to those on the clone do not
 * reach the original.
 */
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Integrations;
using PriraTor.Kfis.Data;
#pragma warning disable IDE0130

namespace PriraTor.Desktop.LineItems.UI.WinForms.GridSettingsEditor;

internal class GridOutputColumnViewModel
{
    public required string              Name { get; set; }
    public required string              Description { get; set; }
    public required bool                ReadOnly { get; set; }
    public required bool                AllowMapping { get; set; }
    public required CellValueSources      Source { get; set; }
    public required string              StaticValue { get; set; }
    public required string              DisplayedCheckValue { get; set; }
    /// <summary>
    /// The setter is internal, so code outside this assembly can read this flag but cannot change
    /// it.
    /// </summary>
    public required bool                AllowBlankReferences  { get; internal set; }
    public required DataSourceConnectionSettings LookupDataSource { get; set; }
    public required string              SqlQuery { get; set; }
    public required string              DefaultValue { get; set; }
    public required bool                UseReplaceRegexes { get; set; }
    public required string              ReplaceRegexes { get; set; }
    public required GridCellFormatViewModel FormatType { get; set; }
    /// <summary>The custom regex a value must match when the format type is a regex; empty otherwise.</summary>
    public string                       FormatRegex { get; set; } = string.Empty;
    public required ColumnValidationTypes   TotalValidationType { get; set; }
    public required string              TotalValidationText { get; set; }
    public required string              TotalValidationQuery { get; set; }
    public required DataSourceConnectionSettings ValidationDataSource { get; set; }
    public required ColumnValidationTypes   ValueValidationType { get; set; }
    public required string              ValueValidationText { get; set; }
    public required string              ValueValidationQuery { get; set; }
    public required bool                Hide { get; set; }
    public required DbSearchSettings    SearchSettings { get; set; }
    public required string              AlternateEdrmsId { get; set; }
    public required string              ConnectorBrowseActionId { get; set; }
    /// <summary>
    /// These four integration members are optional and nullable. DeepClone copies their references,
    /// so a clone shares them with the original.
    /// </summary>
    public IIntegrationWrapper?         IntegrationWrapper { get; set; }
    public IIntegrationKfiBrowseProvider?IntegrationBrowseProvider { get; set; }
    public IIntegrationSettings?        IntegrationConnectionSettings { get; set; }
    public IIntegrationSettings?        IntegrationBrowseSettings { get; set; }
    public required bool                AllowCalculations { get; set; }
    /// <summary>
    /// New columns default to WhenParentIncludesIgnored.
    /// </summary>
    public required IgnoreConfidenceModes IgnoreConfidence { get; set; }
    public required string              AggregateConcatenationText { get; set; }
    public required GridAggregateMethods AggregateMethod { get; set; }

    /// <summary>
    /// For example, column_index 4 gives "Column 5". New columns allow mapping, take their value
    /// from Template, and are neither read-only nor hidden. Aggregation is None, yet the
    /// concatenation text is already "|". IntegrationBrowseProvider is left unset and so stays
    /// null.
    /// </summary>
    public static GridOutputColumnViewModel CreateNew(int column_index) =>
        new GridOutputColumnViewModel
        {
            Name = $"Column {column_index + 1}",
            Description = string.Empty,
            ReadOnly = false,
            AllowMapping = true,
            Source = CellValueSources.Template,
            StaticValue = string.Empty,
            DisplayedCheckValue = string.Empty,
            AllowBlankReferences = false,
            LookupDataSource = new DataSourceConnectionSettings(),
            SqlQuery = string.Empty,
            DefaultValue = string.Empty,
            UseReplaceRegexes = false,
            ReplaceRegexes = string.Empty,
            FormatType = new GridCellFormatViewModel
                         {
                             CellFormatType = CellFormatTypes.Any,
                             ValidationRegex = string.Empty
                         },
            TotalValidationType = ColumnValidationTypes.None,
            TotalValidationText = string.Empty,
            TotalValidationQuery = string.Empty,
            ValidationDataSource = new DataSourceConnectionSettings(),
            ValueValidationType = ColumnValidationTypes.None,
            ValueValidationText = string.Empty,
            ValueValidationQuery = string.Empty,
            Hide = false,
            SearchSettings = new DbSearchSettings(),
            AlternateEdrmsId = string.Empty,
            IntegrationWrapper = null,
            IntegrationConnectionSettings = null,
            IntegrationBrowseSettings = null,
            AllowCalculations = false,
            IgnoreConfidence = IgnoreConfidenceModes.WhenParentIncludesIgnored,
            AggregateMethod = GridAggregateMethods.None,
            AggregateConcatenationText = "|",
            ConnectorBrowseActionId = string.Empty
        };

    /// <summary>
    /// MemberwiseClone copies every field. Strings and enums need nothing more, but reference
    /// members would be shared. The four lines after it swap in copies of the two data sources, the
    /// search settings (through its Clone) and the format.
    /// </summary>
    public GridOutputColumnViewModel DeepClone()
    {
        var clone = (GridOutputColumnViewModel)MemberwiseClone();
        clone.LookupDataSource = this.LookupDataSource.DeepClone();
        clone.ValidationDataSource = this.ValidationDataSource.DeepClone();
        clone.SearchSettings = this.SearchSettings.Clone();
        clone.FormatType = this.FormatType.DeepClone();

        return clone;
    }
}
