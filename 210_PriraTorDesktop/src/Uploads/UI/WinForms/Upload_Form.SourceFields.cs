using System;
using System.Drawing;
using PriraTor.Configuration.Models;
using PriraTor.Core.Integrations;
using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using PriraTor.Windows.Native;

namespace PriraTor.Desktop.Uploads.UI.WinForms
{
    internal partial class Upload_Form
    {
        /// <summary>Back and fore colour of a field-mapping grid cell.</summary>
        private readonly record struct CellColourStyle(Color BackColour, Color ForeColour);

        // A field that takes a value shows plain; mandatory fields are tinted; ignored fields are
        // greyed (a mandatory one in red, since the upload cannot fill it); mapped values in blue.
        private static readonly CellColourStyle DEFAULT_CELL_STYLE = new(SystemColors.Window, SystemColors.WindowText);
        private static readonly CellColourStyle DEFAULT_MANDATORY_CELL_STYLE = new(Color.LightYellow, SystemColors.WindowText);
        private static readonly CellColourStyle IGNORED_CELL_STYLE = new(SystemColors.Control, SystemColors.GrayText);
        private static readonly CellColourStyle IGNORED_MANDATORY_CELL_STYLE = new(Color.MistyRose, SystemColors.GrayText);
        private static readonly CellColourStyle MAPPED_VALUE_CELL_STYLE = new(Color.AliceBlue, SystemColors.WindowText);

        /// <summary>
        /// The index file's field names for the given KFI output file, padded with generated names
        /// up to the field count override so every overridden column has a name.
        /// </summary>
        private string[] EnsureSourceFieldNames(string column_names_from, int file_index, int csv_override_field_count)
        {
            var field_names = _indexFileFieldNameService.QueryFieldNames(column_names_from, file_index);
            return ExpandInputFieldNames(field_names, Math.Max(field_names.Length, csv_override_field_count), _logger);
        }

        /// <summary>
        /// Context handed to the upload's integration for prompts and progress, owned by this form.
        /// </summary>
        private IntegrationContext CreateIntegrationContext()
        {
            return new IntegrationContext(_appContext, new WrappedWindowReference(this), _itemProgressFactory, null!);
        }

        private string IndexFileTypeToName(UploadSourceFileTypes file_type) =>
            file_type == UploadSourceFileTypes.Xml ? XML_INDEX_FILE_TYPE : CSV_INDEX_FILE_TYPE;

        private UploadSourceFileTypes IndexFileTypeFromName(string name) =>
            string.Equals(name, XML_INDEX_FILE_TYPE, StringComparison.CurrentCultureIgnoreCase) ? UploadSourceFileTypes.Xml : UploadSourceFileTypes.Csv;
    }
}
