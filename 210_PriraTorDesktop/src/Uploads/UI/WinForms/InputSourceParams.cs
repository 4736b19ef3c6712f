using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    /// <summary>
    /// Where the upload form reads its source field names from: the KFI whose columns are used, the index file's
    /// type and (1-based) number, and how that file is read. Immutable; the form builds a new one for each change.
    /// </summary>
    internal sealed class InputSourceParams
    {
        public InputSourceParams(string column_names_from, UploadSourceFileTypes file_type, int file_number,
            string csv_field_delimiter, int csv_override_field_count, string xml_record_mapping, bool read_backwards)
        {
            ColumnNamesFrom = column_names_from;
            FileType = file_type;
            FileNumber = file_number;
            CsvFieldDelimiter = csv_field_delimiter;
            CsvOverrideFieldCount = csv_override_field_count;
            XmlRecordMapping = xml_record_mapping;
            ReadBackwards = read_backwards;
        }

        public string ColumnNamesFrom { get; }

        public UploadSourceFileTypes FileType { get; }

        public int FileNumber { get; }

        public string CsvFieldDelimiter { get; }

        public int CsvOverrideFieldCount { get; }

        public string XmlRecordMapping { get; }

        public bool ReadBackwards { get; }
    }
}
