using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Uploads;
using PriraTor.Uploads.InputData;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    internal partial class Upload_Form
    {
        /// <summary>
        /// The upload field tree behind a grid row: the row's own field with, when <paramref name="include_children"/>,
        /// its child rows' fields put back as its Fields (the grid keeps children as rows only).
        /// </summary>
        private UploadFieldInternal ConvertUploadFieldRowToUploadFieldSet(UploadFieldRow field_row, bool include_children)
        {
            var field = field_row.GetUploadField();
            if (include_children && field_row.ChildRows != null)
            {
                field.Fields = field_row.ChildRows.Select(child => ConvertUploadFieldRowToUploadFieldSet(child, true)).ToList();
            }
            return field;
        }

        /// <summary>
        /// Opens the index file for viewing only (nothing is written back), read as the source parameters say: the CSV
        /// delimiter or the XML record mapping, and the read direction. Null when the type is neither or it fails to open.
        /// </summary>
        private IUploadIndexFile? OpenIndexFileReadOnly(string file_path, InputSourceParams source)
        {
            IUploadIndexFile? index_file = source.FileType switch
            {
                UploadSourceFileTypes.Csv => new CsvIndexFile(file_path, _logger) { FileDelimiter = source.CsvFieldDelimiter ?? string.Empty, ReadBackwards = source.ReadBackwards, ReadOnly = true },
                UploadSourceFileTypes.Xml => new XmlIndexFile(file_path, _logger) { XPath = source.XmlRecordMapping ?? string.Empty, ReadBackwards = source.ReadBackwards, ReadOnly = true },
                _ => null,
            };

            if (index_file is null || !File.Exists(file_path) || !index_file.OpenFile())
            {
                _logger.LogInformation("Unable to open index file '{path}' for viewing", file_path);
                return null;
            }
            return index_file;
        }
    }
}
