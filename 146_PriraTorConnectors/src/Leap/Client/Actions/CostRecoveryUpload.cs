/*
 * Posts one cost recovery record per upload call to the remote service through the connector's
 * LeapClient. Afterwards it appends that row's raw CSV text to a success or error log file.
 * SettingDefinitions and SettingBrowsing set up the log options. GetBuiltinUploadFields declares
 * the fields that users map, and BrowseStaticFieldValue fills the matter, task code and tax code
 * fields from search or pick-list forms. UploadDocumentAsync then loads the settings, builds a
 * CostRecoveryCreateModel from the mapped fields, posts it, and records the returned transaction
 * number as a document reference. Apart from the injected connector the class holds no state, so
 * every call creates its own client and loggers.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Leap.Common.Upload;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Services;
using PriraTor.Connectors.Sdk.UI;
using Microsoft.Extensions.Logging;
using System.Collections;
// The upload is a client-side action: the names both SDKs hold are the client SDK's here.
using ActionResult = PriraTor.Connectors.Sdk.Client.ActionResult;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;
using ISettings = PriraTor.Connectors.Sdk.Client.ISettings;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace PriraTor.Connectors.Leap.Client.Actions
{
    /// <summary>
    /// Implements the SDK's asynchronous upload contract. The only instance state is the connector,
    /// which each method uses to build a fresh client from the connection settings.
    /// </summary>
    public class CostRecoveryUpload : IAsyncUploadDocument
    {
        /// <summary>
        /// These field names are the shared keys between the declarations in
        /// GetBuiltinUploadFields, the switch in BrowseStaticFieldValue, LoadCostRecoveryFromFields
        /// and UploadDocumentAsync. Renaming one changes the name users map and must be kept
        /// consistent across all of them.
        /// </summary>
        private const string CSV_RECORD_DATA = "Csv Record Data";
        private const string TRANSACTION_DATE = "Transaction Date";
        private const string TASK_CODE_ID = "Task Code Id";
        private const string TAX_CODE_ID = "Tax Code Id";
        private const string BILLING_DESCRIPTION = "Billing Description";
        private const string MATTER_ID = "Matter Id";
        private const string QUANTITY = "Quantity";
        private const string AMOUNT_EACH = "Amount Each";
        private const string TOTAL_INC_TAX = "Total Including Tax";
        private const string TOTAL_EX_TAX = "Total Excluding Tax";
        private const string TOTAL_TAX = "Total Tax";
        private const string INCLUDE_TAX = "Include Tax";
        private const string WARNING_ACKNOWLEDGMENTS = "Warning Acknowledgments";
        /// <summary>
        /// Setting ids used by SettingDefinitions, LoadSettings and the id comparison in
        /// SettingBrowsing.
        /// </summary>
        private const string LOG_FOLDER = "LogFolder";
        private const string LOG_BASE_NAME = "LogBaseName";
        private const string LOG_EXTENSION = "LogExtension";
        /// <summary>
        /// Types offered in the field set's type choice, assigned to AvailableFieldTypes in
        /// GetBuiltinUploadFields.
        /// </summary>
        private static readonly string[] CUSTOM_FIELD_TYPES = ["String", "Integer", "Decimal", "Date", "Guid"];

        private readonly Connector _connector;

        public CostRecoveryUpload(Connector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Subscribes SettingBrowsing so the browse button of the log folder setting opens a folder
        /// dialog, then declares the three log settings and reports success.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.SettingBrowsing += SettingBrowsing;
            setting_definitions.AddBrowseSetting(
                LOG_FOLDER,
                "Log Folder",
                "The folder path to write CSV success and error logs to, or leave blank to not write logs."
            );
            // The base name has no default. With base name "costs" and the default extension,
            // CreateCsvLogger produces "costs_success.csv" and "costs_error.csv".
            setting_definitions.AddTextSetting(LOG_BASE_NAME, "Log Base Name", "The basename to use for CSV log files.");
            setting_definitions.AddTextSetting(
                LOG_EXTENSION,
                "Log Extension",
                "The file extension to use for CSV log files.",
                defaultValue: "csv"
            );
            return true;
        }

        /// <summary>
        /// Folder and base name are passed through ReplacePlaceholders but the extension is not.
        /// Leading dots are trimmed from the extension, so ".csv" becomes "csv" and the file name
        /// does not end in "..csv". A null extension stays null because of the null-conditional
        /// call.
        /// </summary>
        private static CostRecoveryUploadSettings LoadSettings(IContext context, ISettings action_settings)
        {
            return new CostRecoveryUploadSettings
            {
                LogFolder = context.ReplacePlaceholders(action_settings[LOG_FOLDER].Value),
                LogBaseName = context.ReplacePlaceholders(action_settings[LOG_BASE_NAME].Value),
                LogExtension = action_settings[LOG_EXTENSION].Value?.TrimStart('.'),
            };
        }

        /// <summary>
        /// Handles browsing for any setting but acts only on the log folder. Any other setting, a
        /// dialog closed without OK, or a blank selected path all end in Cancel = true, which
        /// leaves the current value in place.
        /// </summary>
        private void SettingBrowsing(object sender, SettingBrowsingEventArgs e)
        {
            if (e.CurrentSetting.Id == LOG_FOLDER)
            {
                using FolderBrowserDialog folder_browser_dialog = new FolderBrowserDialog();
                if (
                    folder_browser_dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK
                    && !string.IsNullOrWhiteSpace(folder_browser_dialog.SelectedPath)
                )
                {
                    e.NewValue = folder_browser_dialog.SelectedPath;
                    // Returning here skips the cancel below, so the chosen path is kept as the new
                    // value.
                    return;
                }
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Turns off arbitrary field names so only the fields declared here can be mapped. The
        /// first seven fields are required and the rest optional. Fields marked browseValue are
        /// routed by the host to BrowseStaticFieldValue.
        /// </summary>
        public ActionResult GetBuiltinUploadFields(
            IContext context,
            ISettings connection_settings,
            ISettings upload_settings,
            IFieldSetDefinition upload_field_set
        )
        {
            upload_field_set.AllowArbitraryFieldNameEntry = false;
            upload_field_set.AvailableFieldTypes = CUSTOM_FIELD_TYPES;
            // Carries the raw CSV row text, which UploadDocumentAsync writes unchanged to the
            // success or error log.
            upload_field_set.AddField(
                CSV_RECORD_DATA,
                "",
                required: true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                "String",
                0,
                0,
                ValueRequiredTypes.Required
            );
            upload_field_set.AddField(
                TRANSACTION_DATE,
                "",
                required: true,
                UploadFieldTypes.DATE_FIELD_TYPES,
                "Date",
                0,
                0,
                ValueRequiredTypes.Required
            );
            upload_field_set.AddField(
                TASK_CODE_ID,
                "",
                required: true,
                UploadFieldTypes.GUID_FIELD_TYPES,
                "Guid",
                0,
                0,
                ValueRequiredTypes.Required,
                browseValue: true
            );
            upload_field_set.AddField(
                TAX_CODE_ID,
                "",
                required: true,
                UploadFieldTypes.GUID_FIELD_TYPES,
                "Guid",
                0,
                0,
                ValueRequiredTypes.Required,
                browseValue: true
            );
            upload_field_set.AddField(
                BILLING_DESCRIPTION,
                "",
                required: true,
                UploadFieldTypes.STRING_FIELD_TYPES,
                "String",
                0,
                0,
                ValueRequiredTypes.Required
            );
            upload_field_set.AddField(
                MATTER_ID,
                "",
                required: true,
                UploadFieldTypes.GUID_FIELD_TYPES,
                "Guid",
                0,
                0,
                ValueRequiredTypes.Required,
                browseValue: true
            );
            upload_field_set.AddField(
                QUANTITY,
                "",
                required: true,
                UploadFieldTypes.INTEGER_FIELD_TYPES,
                "Integer",
                0,
                0,
                ValueRequiredTypes.Required,
                browseValue: true
            );
            upload_field_set.AddField(
                AMOUNT_EACH,
                "",
                required: false,
                UploadFieldTypes.DECIMAL_FIELD_TYPES,
                "Decimal",
                0,
                0,
                ValueRequiredTypes.None
            );
            upload_field_set.AddField(
                TOTAL_INC_TAX,
                "",
                required: false,
                UploadFieldTypes.DECIMAL_FIELD_TYPES,
                "Decimal",
                0,
                0,
                ValueRequiredTypes.None
            );
            upload_field_set.AddField(
                TOTAL_EX_TAX,
                "",
                required: false,
                UploadFieldTypes.DECIMAL_FIELD_TYPES,
                "Decimal",
                0,
                0,
                ValueRequiredTypes.None
            );
            upload_field_set.AddField(
                TOTAL_TAX,
                "",
                required: false,
                UploadFieldTypes.DECIMAL_FIELD_TYPES,
                "Decimal",
                0,
                0,
                ValueRequiredTypes.None
            );
            upload_field_set.AddField(
                INCLUDE_TAX,
                "",
                required: false,
                UploadFieldTypes.BOOLEAN_FIELD_TYPES,
                "Boolean",
                0,
                0,
                ValueRequiredTypes.None
            );
            // Declared as Integer, but LoadCostRecoveryFromFields reads it with GetIntegerList
            // into a list of values.
            upload_field_set.AddField(
                WARNING_ACKNOWLEDGMENTS,
                "",
                required: false,
                UploadFieldTypes.INTEGER_FIELD_TYPES,
                "Integer",
                0,
                0,
                ValueRequiredTypes.None
            );

            return ActionResult.OK;
        }

        /// <summary>
        /// Always completes with Cancelled and never touches custom_fields, so this action adds no
        /// custom upload fields.
        /// </summary>
        public Task<ActionResult> GetCustomUploadFieldsAsync(
            IContext context,
            ISettings connection_settings,
            ISettings upload_settings,
            IFieldSet current_field_set,
            ICustomFields custom_fields,
            CancellationToken cancellation_token
        )
        {
            return Task.FromResult(ActionResult.Cancelled);
        }

        /// <summary>
        /// Synchronous because field_value is a ref parameter, and C# does not allow ref parameters
        /// in async methods; that is why the API calls below block with GetAwaiter().GetResult().
        /// field_value is written only when the user confirms a choice. Any exception is logged and
        /// turned into Failure.
        /// </summary>
        public ActionResult BrowseStaticFieldValue(
            IContext context,
            ISettings connection_settings,
            ISettings upload_settings,
            IFieldSet current_field_set,
            string field_name,
            ref string field_value
        )
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out LeapClient client))
                {
                    return ActionResult.Failure;
                }

                switch (field_name)
                {
                    case MATTER_ID:
                    {
                        // Opens the matter search form with no preset criteria and takes only the
                        // first returned item. Cast throws InvalidCastException if an item is not
                        // a MatterSearchItem, and the catch below turns that into Failure.
                        Search<SearchSettings> search = new Search<SearchSettings>(_connector, new SearchMatters());
                        ActionResult action_result = search.ShowSearchForm(
                            context,
                            client,
                            null,
                            null,
                            out IReadOnlyCollection<object> results
                        );
                        if (action_result == ActionResult.OK && results is not null && results.Any())
                        {
                            MatterSearchItem item_from_search = results.Cast<MatterSearchItem>().FirstOrDefault();
                            Guid? matter_id = item_from_search?.MatterId;
                            // Interpolating a Guid gives its default hyphenated form. A missing
                            // MatterId clears the field to an empty string rather than leaving the
                            // old value.
                            field_value = matter_id != null ? $"{matter_id}" : "";
                        }
                        return action_result;
                    }
                    case TASK_CODE_ID:
                    {
                        // When the call fails, the error is shown to the user unless it was a
                        // cancellation, and the client result is converted to the action result
                        // either way.
                        var desc_task_codes = client.TaskcodesCostRecoveryGetAsync().GetAwaiter().GetResult();
                        if (!desc_task_codes.Success)
                        {
                            if (!desc_task_codes.Cancelled)
                                context.LogUserErrorMessage(desc_task_codes.ErrorMessage);
                            return desc_task_codes.ToActionResult();
                        }
                        // Each label combines the billing description with NameFileAs, for example
                        // "Printing" and "Office" give "Printing (Office)". The pairs are sorted
                        // once and the label array is projected from that sorted array, so an
                        // index chosen in the list maps back to the right Id. TaskCodeId! .Value
                        // throws on a missing id, which the catch reports as Failure.
                        var desc_task_code_pairs = desc_task_codes
                            .Value.Select(x => new
                            {
                                Id = x.TaskCodeId!.Value,
                                Description = x.BillingDescription + " (" + x.NameFileAs + ")",
                            })
                            .OrderBy(x => x.Description)
                            .ToArray();
                        var desc_task_code_strings = desc_task_code_pairs.Select(x => x.Description).ToArray();
                        ActionResult display_result = context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Choose a Cost Recovery Task Code",
                            "",
                            desc_task_code_strings,
                            selectedIndex: null,
                            multiSelect: false,
                            out IEnumerable<int> selected_index,
                            parentWindowHandle: context.OwnerWindowHandle
                        );
                        if (display_result == ActionResult.OK)
                        {
                            // Multi-select is off, so only the first selected index is used.
                            var selected_task_code = desc_task_code_pairs[selected_index.First()];
                            field_value = selected_task_code.Id.ToString();
                        }
                        return display_result;
                    }
                    case TAX_CODE_ID:
                    {
                        var desc_tax_codes = client.TaxcodesGetAsync().GetAwaiter().GetResult();
                        if (!desc_tax_codes.Success)
                        {
                            if (!desc_tax_codes.Cancelled)
                                context.LogUserErrorMessage(desc_tax_codes.ErrorMessage);
                            return desc_tax_codes.ToActionResult();
                        }
                        // Tax codes are shown unsorted in their returned order, which lets the
                        // chosen index be applied directly to desc_tax_codes.Value below. Sorting
                        // only the labels would break that mapping.
                        var desc_tax_codes_pairs = desc_tax_codes.Value.Select(x => (x.TaxCodeDescription)).ToList();
                        ActionResult display_result = context.GetService<IFormTools>().ShowChooseFromListForm(
                            "Choose a Taxcodes Fee",
                            "",
                            desc_tax_codes_pairs,
                            selectedIndex: null,
                            multiSelect: false,
                            out IEnumerable<int> selected_index,
                            parentWindowHandle: context.OwnerWindowHandle
                        );
                        if (display_result == ActionResult.OK)
                        {
                            // A tax code without an id yields an empty field value.
                            field_value = desc_tax_codes.Value[selected_index.First()].TaxCodeId?.ToString() ?? "";
                        }
                        return display_result;
                    }
                    default:
                        // Every other field, Quantity included even though it is marked
                        // browseValue, returns Cancelled and leaves field_value unchanged.
                        return ActionResult.Cancelled;
                }
            }
            catch (Exception ex)
            {
                // The full exception goes to the diagnostic log, while the user sees only the
                // message with a method prefix.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"BrowseStaticFieldValue Ex: {ex.Message}");
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Reads only the built-in fields. A new CostRecoveryId is generated on every call, so
        /// uploading the same row twice sends two different ids.
        /// </summary>
        private static CostRecoveryCreateModel LoadCostRecoveryFromFields(IFieldSet action_field_set)
        {
            UploadFieldReader field_reader = new UploadFieldReader(action_field_set.BuiltinFields);
            return new CostRecoveryCreateModel
            {
                CostRecoveryId = Guid.NewGuid(),
                TransactionDate = field_reader.GetNullableDateTimeOffset(TRANSACTION_DATE),
                TaskCodeId = field_reader.GetNullableGuid(TASK_CODE_ID),
                TaxCodeId = field_reader.GetNullableGuid(TAX_CODE_ID),
                BillingDescription = field_reader.GetString(BILLING_DESCRIPTION),
                MatterId = field_reader.GetNullableGuid(MATTER_ID),
                Quantity = field_reader.GetNullableInteger(QUANTITY),
                TotalIncTax = field_reader.GetNullableDecimal(TOTAL_INC_TAX),
                TotalExTax = field_reader.GetNullableDecimal(TOTAL_EX_TAX),
                AmountEach = field_reader.GetNullableDecimal(AMOUNT_EACH),
                TotalTax = field_reader.GetNullableDecimal(TOTAL_TAX),
                IncTax = field_reader.GetNullableBoolean(INCLUDE_TAX),
                WarningAcknowledgments = field_reader.GetIntegerList(WARNING_ACKNOWLEDGMENTS),
            };
        }

        /// <summary>
        /// Needs a client first: if one cannot be created it returns Failure before any settings or
        /// loggers are touched. The result of the post decides which log gets the row and what
        /// action result is returned.
        /// </summary>
        public async Task<ActionResult> UploadDocumentAsync(
            IContext context,
            ISettings connection_settings,
            ISettings upload_settings,
            IFieldSet upload_field_set,
            string document_path,
            string index_file_path,
            IDocumentReferenceCollection document_references,
            IDocumentInfo document_info,
            CancellationToken cancellation_token
        )
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out LeapClient client))
                {
                    return ActionResult.Failure;
                }

                CostRecoveryUploadSettings settings = LoadSettings(context, upload_settings);
                // Both loggers are created for every upload. When LogFolder is empty they are the
                // shared null logger, so the Log calls below do nothing.
                PriraTor.Connectors.Leap.CostRecovery.ICsvLogger success_logger = CreateCsvLogger(settings, "_success");
                PriraTor.Connectors.Leap.CostRecovery.ICsvLogger error_logger = CreateCsvLogger(settings, "_error");
                CostRecoveryCreateModel cost_recovery_create_model = LoadCostRecoveryFromFields(upload_field_set);
                // ConfigureAwait(false) keeps the continuation off any captured UI synchronization
                // context.
                var result = await client.CostRecoveryPostAsync(cost_recovery_create_model).ConfigureAwait(false);
                if (result.Success)
                {
                    // A null transaction number becomes an empty reference. The same value is
                    // passed for the three value arguments of Add.
                    string document_reference = result.Value.TransactionNumber ?? "";
                    context.Logger.LogDebug($"Adding document reference: DocumentId={document_reference}");
                    document_references.Add(
                        "DOCID",
                        "Document ID",
                        document_reference,
                        document_reference,
                        document_reference,
                        DocumentReferenceTypes.TransactionID
                    );
                    // Only a successful post writes to the success log. A failed, non-cancelled
                    // post writes the same row text to the error log, and a cancelled post writes
                    // to neither.
                    success_logger.Log(upload_field_set.BuiltinFields[CSV_RECORD_DATA].Value);
                }
                else if (!result.Cancelled)
                {
                    context.Logger.LogWarning(result.ErrorMessage);
                    error_logger.Log(upload_field_set.BuiltinFields[CSV_RECORD_DATA].Value);
                }
                // Success, failure and cancellation are all mapped through ToActionResult.
                return result.ToActionResult();
            }
            catch (Exception ex)
            {
                // Logging runs inside this try after the post, so an exception while writing a log
                // file also ends here. Failure is then returned even though the record was already
                // posted.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// An empty or null folder selects the shared null logger. Otherwise the file name is base
        /// name + suffix + "." + extension, for example "costs" + "_error" + "csv" gives
        /// "costs_error.csv" inside LogFolder.
        /// </summary>
        private static PriraTor.Connectors.Leap.CostRecovery.ICsvLogger CreateCsvLogger(
            CostRecoveryUploadSettings cost_recovery_upload_settings,
            string base_name_suffix
        )
        {
            if (string.IsNullOrEmpty(cost_recovery_upload_settings.LogFolder))
            {
                return PriraTor.Connectors.Leap.CostRecovery.NullCsvLogger.Instance;
            }
            return new PriraTor.Connectors.Leap.CostRecovery.CsvLogger(
                cost_recovery_upload_settings.LogFolder,
                $"{cost_recovery_upload_settings.LogBaseName}{base_name_suffix}.{cost_recovery_upload_settings.LogExtension}"
            );
        }
    }

    /// <summary>
    /// Holds the resolved log settings built by LoadSettings. The properties are init-only, so the
    /// values are fixed once the record is created.
    /// </summary>
    internal record CostRecoveryUploadSettings
    {
        // logging settings
        /// <summary>
        /// The log CSV folder, or blank if no logging is to occur.
        /// </summary>
        public string LogFolder { get; init; }

        /// <summary>
        /// The basename of the CSV log file.
        /// </summary>
        public string LogBaseName { get; init; }

        /// <summary>
        /// The extension of the CSV log file.
        /// </summary>
        public string LogExtension { get; init; }
    }
}
