using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    /// <summary>
    /// Where the upload form reads its source field names from: the KFI whose columns are used, the index file's
    /// type and (1-based) number, and how that file is read. Immutable; the form builds a new one for each change.
    /// </summary>
    internal sealed class InputSourceParams
    {
        // The parameters carry the names the form's reverse-file button gives them by.
        public InputSourceParams(string SourceHeaderRow, UploadSourceFileTypes FileType, int IndexFileNumber,
            string FieldDelimiters, int FieldCountOverride, string RecordDelimiters, bool ReadBackwards)
        {
            ColumnNamesFrom = SourceHeaderRow;
            this.FileType = FileType;
            FileNumber = IndexFileNumber;
            CsvFieldDelimiter = FieldDelimiters;
            CsvOverrideFieldCount = FieldCountOverride;
            XmlRecordMapping = RecordDelimiters;
            this.ReadBackwards = ReadBackwards;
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
