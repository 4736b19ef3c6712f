namespace PriraTor.WebApps.Administration.Pages.Shared
{
    public class MetadataExportConfig
    {
        public bool IncludeMetadata { get; set; }
        public string MetadataFileName { get; set; }
        /// <summary>
        /// Defaults to xml when stored XML has no element for this property.
        /// </summary>
        public string MetadataExportType { get; set; } = "xml";
        /// <summary>
        /// Rows start empty rather than null, so loops need no null check.
        /// </summary>
        public List<CsvMetadataTableRow> CsvMetadataTableRows { get; set; } = new();
    }

    // Another first-commit type of the same name is also in the settings graph; XmlSerializer needs
    // distinct type names (element names are unchanged).
    [System.Xml.Serialization.XmlType("SharedCsvMetadataTableRow")]
    public class CsvMetadataTableRow
    {
        public CsvMetadataTableRowType RowType { get; set; }
        public string GridFieldId { get; set; }
        public List<string> Cell { get; set; } = new();
    }
}
