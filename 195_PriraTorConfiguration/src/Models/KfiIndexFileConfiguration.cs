/*
 * Describes one index file output: CSV options, XML format lines, naming, encoding, output folder
 * and an optional condition, all as settable properties with defaults. DeepClone gives a copy that
 * shares neither the condition nor the XML format list with the source, so either can be edited
 * without touching the other.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Configuration.Models
{
    public sealed class KfiIndexFileConfiguration
    {
        /// <summary>
        /// Condition and XmlFormat must be non-null here, because DeepClone on a null Condition or
        /// ToList on a null list throws.
        /// </summary>
        public KfiIndexFileConfiguration DeepClone()
        {
            var result = ( KfiIndexFileConfiguration ) MemberwiseClone();
            // MemberwiseClone alone would leave both copies pointing at one Condition and one
            // list; these two lines replace them with new instances.
            result.Condition = Condition.DeepClone();
            result.XmlFormat = XmlFormat.ToList();

            return result;
        }

        public bool CombinedOutput { get; set; }
        /// <summary>
        /// Decides the string terminator that KfiPlaceholderPropertiesVisitor hands to VisitCsv: a
        /// double quote when true, an empty string when false.
        /// </summary>
        public bool CsvApplyQuotes { get; set; } = true;
        public bool CsvFixedWidth { get; set; }
        public bool CsvLegacyRuntimeFixes { get; set; }
        public bool CsvLinkFooter { get; set; }
        public bool CsvLinkHeader { get; set; } = true;
        public bool CsvLinkLineItems { get; set; }
        public bool CsvOutputData { get; set; } = true;
        public bool CsvOutputFooter { get; set; }
        public bool CsvOutputHeader { get; set; }
        public bool CsvOutputLineItems { get; set; }
        public bool CsvShowColumns { get; set; } = true;
        public bool CsvUseHeaderAsUploadFieldNames { get; set; }
        public bool Enabled { get; set; } = true;
        public bool IgnoreSubFolders { get; set; }
        public bool SaveBackup { get; set; }
        public bool UseCustomFormat { get; set; }
        public bool UseCustomName { get; set; }
        public bool XmlExcludeBlankFields { get; set; }
        public int CsvLineItemsItem { get; set; }
        public IndexFileEncoding TextEncoding { get; set; } = IndexFileEncoding.Utf8;
        public IndexFileTypes FileType { get; set; }
        public KfiIndexFileConditionConfiguration Condition { get; set; } = new KfiIndexFileConditionConfiguration();
        public List<string> XmlFormat { get; set; } = new List<string>();
        public PathSetting OutputFolder { get; set; } = PathSetting.Empty;
        public string CsvDataFormat { get; set; } = string.Empty;
        public string CsvFooterFormat { get; set; } = string.Empty;
        public string CsvGroupSeparator { get; set; } = ",";
        public string CsvHeaderFormat { get; set; } = string.Empty;
        public string CsvLineItemsFormat { get; set; } = string.Empty;
        /// <summary>
        /// Passed as the separator to VisitCsv for the header, data and footer formats.
        /// </summary>
        public string CsvSeparator { get; set; } = ",";
        public string CustomName { get; set; } = string.Empty;
        /// <summary>
        /// The default extension is given without a leading dot.
        /// </summary>
        public string FileExtension { get; set; } = "txt";
        public string Name { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
        public string XmlImportSourceXPath { get; set; } = string.Empty;
        public string XmlImportTargetXPath { get; set; } = string.Empty;
    }
}
