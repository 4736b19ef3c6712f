using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.HPRecordsManager.Library.Models;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// Opens a record's properties dialog for editing and signals a successful save by setting the
    /// field to a configured value.
    /// </summary>
    internal class EditRecordPropertiesBrowseProvider : IKfiBrowse, IActionProvider
    {
        private const string RECORD_NUMBER = "RecordNumber";
        private const string RECORD_URI = "RecordUri";
        private const string RETURN_VALUE = "ReturnValue";

        private readonly Connector _connector;

        public EditRecordPropertiesBrowseProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(RECORD_NUMBER, "Record Number", "The record number of the record to display");
            setting_definitions.AddTextSetting(RECORD_URI, "URI", "The URI of the record to display");
            setting_definitions.AddTextSetting(RETURN_VALUE, "Return Value", "The value to return when the record is saved successfully", default, "Saved");

            return true;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            throw new NotImplementedException();
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.SingleSelect;
            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            if (!_connector.GetConnection(context, connection_settings, out var connection, out var message))
            {
                context.LogUserErrorMessage($"Connect failed - {message}");
                return ActionResult.Error;
            }

            try
            {
                // Both settings may hold placeholders, which are resolved before deciding which
                // identifier to use.
                var recordNumberString = context.ReplacePlaceholders((string)kfi_field_settings[RECORD_NUMBER].Value ?? string.Empty);
                var uriString = context.ReplacePlaceholders((string) kfi_field_settings[RECORD_URI].Value ?? string.Empty);
                RecordHandle record;
                // The record number takes precedence; the URI is used only when the number
                // resolves to empty.
                if (!string.IsNullOrEmpty(recordNumberString))
                {
                    record = new RecordHandle(recordNumberString);
                }
                else if (!string.IsNullOrEmpty(uriString))
                {
                    // int.Parse throws on a non-numeric URI; the catch below turns that into an
                    // Error result with the message shown to the user.
                    record = new RecordHandle(int.Parse(uriString));
                }
                else
                {
                    context.Logger.LogWarning("A valid Number or URI is required to display a record for edit.");
                    context.LogUserErrorMessage("A valid Number or URI is required to display a record for edit.");
                    return ActionResult.Error;
                }

                var result = connection.ClientProxy.DisplayRecordPropertiesForEdit(record, context.OwnerWindowHandle);

                switch (result.Result)
                {
                    case TrimActionResult.Success:
                    // Any result other than Cancel or Error counts as a save, so unexpected values
                    // still return the configured value.
                    default:
                        display_values.Clear();
                        //if the save was successful return the configured value to allow the field to be saved
                        display_values.Add((string) kfi_field_settings[RETURN_VALUE].Value);
                        return ActionResult.Success;

                    case TrimActionResult.Cancel:
                        return ActionResult.Cancel;

                    case TrimActionResult.Error:
                        context.LogUserErrorMessage(result.ErrorMessage);
                        return ActionResult.Error;
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Show browse dialog exception - {ex.Message}");
                return ActionResult.Error;
            }
            finally
            {
                // Released on every path once a connection was obtained, including the validation
                // return above.
                _connector.ReleaseConnection(context, connection);
            }
        }
    }
}
