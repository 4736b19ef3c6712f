using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// An input grid column configuration.
    /// </summary>
    /// <remarks>
    /// The column's UID is was split out from the configuration
    /// to provide the ability to split configurations between files.
    /// </remarks>
    public sealed class GridInputColumnConfiguration
    {
        /// <summary>
        /// Only the two lists need new copies; FormatType is shared. AnyCellFormat.SharedInstance
        /// is used as one shared default for it.
        /// </summary>
        public GridInputColumnConfiguration DeepClone()
        {
            var clone = (GridInputColumnConfiguration)MemberwiseClone();
            clone.ReplaceRegexes = ReplaceRegexes.ToList();
            clone.WordLocations = WordLocations.ToList();

            return clone;
        }

        public string Description { get; set; } = string.Empty;

        public ICellFormat FormatType { get; set; } = AnyCellFormat.SharedInstance;

        // The pattern the grid column editor (210) keeps beside FormatType.
        public string FormatRegex { get; set; } = string.Empty;

        public string GridBottomPattern { get; set; } = string.Empty;

        public string IgnoreRowPattern { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// A heading/display name that user can assign to the column in PriraTor (this is assigned at XmlExport - post monitoring). This display name aims to address the restrictive naming rules
        /// for xml naming.
        /// </summary>
        public string DisplayName { get; set; } = string.Empty;

        /// <summary>
        /// -1 is the default, meaning the column is not mapped to any output column.
        /// </summary>
        public int OutputColumnIndex { get; set; } = -1;

        public List<string> ReplaceRegexes { get; set; } = new List<string>();

        public string ValueValidationText { get; set; } = string.Empty;

        public bool UseReplaceRegexes { get; set; }

        /// <summary>
        /// Unused.
        /// </summary>
        public List<decimal> WordLocations { get; set; } = new List<decimal>();

        public ColumnValidationTypes ValueValidationType { get; set; }
    }
}
