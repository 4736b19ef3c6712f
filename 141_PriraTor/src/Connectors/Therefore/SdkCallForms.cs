using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Shared.Core.Csv;
using ClientUpload = PriraTor.Connectors.Sdk.Client.Actions.Upload;
using ServiceUpload = PriraTor.Connectors.Sdk.Service.Actions.Upload;

namespace PriraTor.Connectors.Therefore
{
    /// <summary>
    /// The forms in which the Therefore connector's upload actions call the SDK's field sets and the shared CSV reader,
    /// handed on to the members those hold.
    /// </summary>
    internal static class SdkCallForms
    {
        /// <summary>
        /// The service upload's built-in field: a field that can be mapped to an index column takes the mapped value,
        /// one that cannot keeps its static value; min_field_length is the length the user is offered first.
        /// </summary>
        public static ServiceUpload.ITargetFieldDefinition AddField(this ServiceUpload.IFieldSetDefinition field_set, string name, string value,
            bool can_column_map, IEnumerable<string> available_field_types, string default_type, int min_field_length, int max_field_length,
            ServiceUpload.ValueRequiredTypes required)
            => field_set.AddField(name, value, !can_column_map, available_field_types, default_type, max_field_length, min_field_length, required);

        /// <summary>
        /// The desktop upload's built-in field: a selected field starts from its default value; a combo field is filled
        /// from the connector's lookup.
        /// </summary>
        public static ClientUpload.ITargetFieldDefinition AddField(this ClientUpload.IFieldSetDefinition field_set, string name, string default_value,
            bool is_selected, IEnumerable<string> allowed_types, string selected_type, int max_length, bool is_combo_enabled,
            ClientUpload.ValueRequiredTypes required)
            => field_set.AddField(name, default_value, is_selected, allowed_types, selected_type, max_length, max_length, required, is_combo_enabled);

        /// <summary>The desktop upload's category field: one with a browse button is filled from the connector's browse.</summary>
        public static ClientUpload.ITargetFieldDefinition AddField(this ClientUpload.ICustomFields custom_fields, string name, string default_value,
            bool is_selected, IEnumerable<string> allowed_types, string selected_type, int min_length, int max_length,
            ClientUpload.ValueRequiredTypes required, bool browse_button)
            => custom_fields.AddField(name, default_value, is_selected, allowed_types, selected_type, max_length, max_length, required, browse_button);

        /// <summary>The keyword browse's chooser: the list's items picked by index (one, unless multi_select).</summary>
        public static PriraTor.Connectors.Sdk.Client.ActionResult ShowChooseFromListForm(this PriraTor.Connectors.Sdk.UI.IFormTools form_tools,
            string form_caption, string frame_caption, IEnumerable<string> available_items, IEnumerable<int> preselected_indices, bool multi_select,
            out IEnumerable<int> selected_indices, string list_tooltip, System.IntPtr? owner_handle)
            => form_tools.ShowChooseFromListForm(form_caption, frame_caption, available_items, preselected_indices, multi_select, out selected_indices,
                list_tooltip, owner_handle);

        extension(CsvReader)
        {
            /// <summary>The service upload's line items file: a header row; values unquoted (trimValues); blank lines skipped.</summary>
            public static CsvReader Open(string file_path, bool firstRowIsHeaders, bool trimHeaders, bool trimValues, ILogger logger)
                => CsvReader.Open(file_path, has_header_row: firstRowIsHeaders, ignore_blank_lines: true, remove_quotes: trimValues, logger: logger);
        }
    }

    /// <summary>The desktop upload's form of CsvReader.Open (apart from the service's: the two differ only by their names).</summary>
    internal static class DesktopCsvReaderCallForms
    {
        extension(CsvReader)
        {

            /// <summary>
            /// The desktop upload's line items file: the first row is a header unless disable_header_composition; blank
            /// lines are kept when include_blank_lines (so row numbers stay); the reader skips no data of its own.
            /// </summary>
            public static CsvReader Open(string file_path, bool disable_header_composition, bool ignore_bad_data, bool include_blank_lines, ILogger logger)
                => CsvReader.Open(file_path, has_header_row: !disable_header_composition, ignore_blank_lines: !include_blank_lines, remove_quotes: true, logger: logger);
        }
    }
}
