using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    internal partial class Upload_Form
    {
        /// <summary>
        /// One choice in the source field lists (the document path combo box and the upload grid's source column):
        /// its position in the list (the value the combo boxes store), where the value comes from, the name shown,
        /// and for a CSV input its column.
        /// </summary>
        internal sealed class SourceFieldRow
        {
            public SourceFieldRow(int index, UploadFieldSources value_type, string source_field, int csv_column_index)
            {
                Index = index;
                ValueType = value_type;
                SourceField = source_field;
                CsvColumnIndex = csv_column_index;
            }

            public int Index { get; }

            public UploadFieldSources ValueType { get; }

            public string SourceField { get; }

            public string DisplayName => SourceField;

            public int CsvColumnIndex { get; }
        }
    }
}
