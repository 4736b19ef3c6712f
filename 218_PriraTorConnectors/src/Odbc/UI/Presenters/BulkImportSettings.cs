namespace PriraTor.Connectors.Odbc.UI.Presenters
{
    /// <summary>
    /// Encapsulate the settings for a bulk import operation.
    /// </summary>
    public class BulkImportSettings
    {
        public string SearchQuery { get; set; }
        public string RecordFilePath { get; set; }
        public string RecordUpdateStatement { get; set; }
        public int CommandTimeout { get; set; }
    }
}
