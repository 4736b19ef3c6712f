/*
 * Shows a lookup dialog listing the possible values of one category attribute and returns the
 * value the user picks as the field's display value. SettingDefinitions registers a text setting
 * for the attribute reference and a hidden setting for the form position. ShowBrowseDialog creates
 * two API clients through the connector, expands placeholders in the attribute setting and parses
 * it into a CategoryAttributeHandle. It then passes the handle's parts to ChooseFromList_Form. No
 * hidden data is produced, and GetFieldValues is not supported, so values come only from the
 * dialog. Failures are logged, shown to the user and returned as Error; closing the dialog without
 * OK returns Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using AlraVia.ContentServer.Rest.Api.Clients;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.Actions
{
    /// <summary>
    /// Provides the ability to display the possible values of a specified attribute from a Category.
    /// </summary>
    internal class KfiBrowseCategoryAttributeValues : IKfiBrowse
    {
        /// <summary>
        /// Setting key for the attribute reference; SettingDefinitions registers it and
        /// ShowBrowseDialog reads it, so both must use this same key.
        /// </summary>
        private const string ATTRIBUTE = "Attribute";
        /// <summary>
        /// Setting key for the stored dialog position, which is handed to the form's ShowDialog.
        /// </summary>
        private const string LOOKUP_FORM_POSITION = "LookupFormPosition";

        private readonly Connector _connector;

        /// <summary>
        ///     Initializes a new instance of the <see cref="KfiBrowseCategoryAttributeValues" /> class.
        /// </summary>
        public KfiBrowseCategoryAttributeValues(Connector connector)
        {
            // A null connector fails here at construction rather than later inside a dialog call.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        /// <inheritdoc />
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // ShowBrowseDialog fills only display_values and never touches hidden_values, so the
            // field reports no hidden data.
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        /// <inheritdoc />
        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // Values can't be fetched without user interaction; callers must use ShowBrowseDialog
            // instead.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.String;
            return ActionResult.Success;
        }

        /// <inheritdoc />
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(ATTRIBUTE, ATTRIBUTE, @"Specify the attribute of type popup to enable browsing of the valid values. Format is ""CatID::Ver::AttrName"".");
            setting_definitions.AddTextSetting(LOOKUP_FORM_POSITION, "Lookup Form Position", "");
            // The position is kept as a per-field setting but is hidden from the settings UI.
            setting_definitions[LOOKUP_FORM_POSITION].Visible = false;
            return true;
        }

        /// <inheritdoc />
        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // A new client is created on each call; any non-success result is passed back
                // unchanged before the form is opened.
                var (result, contentServerClient) = _connector.CreateBaseApiClient(context, connection_settings);
                if (result != ActionResult.Success)
                {
                    return result;
                }

                // The form needs both clients, so both must be created successfully before the
                // attribute setting is even read.
                var (r_mgmt_result, r_mgmt_client) = _connector.CreateEcmApiClient(context, connection_settings);
                if (r_mgmt_result != ActionResult.Success)
                {
                    return r_mgmt_result;
                }

                var attribute_setting = kfi_field_settings[ATTRIBUTE].Value;
                // Placeholders are expanded first, so the parser sees the resolved text rather
                // than the raw setting.
                var attribute_info_string = context.ReplacePlaceholders(attribute_setting);

                // Parse failures come back as a failed result rather than an exception; the
                // message is shown to the user and Error is returned without opening the form.
                var attribute_info = ParseAttributeInfoString(context.Logger, attribute_info_string);
                if (!attribute_info.Success)
                {
                    context.LogUserErrorMessage(attribute_info.ErrorMessage);
                    return ActionResult.Error;
                }
    
                // The using block disposes the form on every path, including the early return on
                // OK.
                using (var form = new ChooseFromList_Form(context, contentServerClient, r_mgmt_client))
                {
                    // Every part of the parsed handle is copied onto the form before ShowDialog,
                    // which relies on them to find the attribute's values.
                    var atr = attribute_info.Value;
                    form.AttributeName = atr.Name;
                    form.CategoryId = atr.CategoryId;
                    form.CategoryVersion = atr.CategoryVersion;
                    form.AttributeSetName = atr.SetName;
                    form.AttributeSetRowIndex = atr.RowIndex;

                    var formPosition = kfi_field_settings[LOOKUP_FORM_POSITION];
                    // The title is the attribute name followed by " - Lookup List", e.g. an
                    // attribute named Status gives "Status - Lookup List".
                    var dialog_result = form.ShowDialog(ChooseFromList_Form.LookupType.AttributeValues, $"{atr.Name} - Lookup List", true, formPosition, context.OwnerWindowHandle);
                    if (dialog_result == DialogResult.OK)
                    {
                        // Clearing first replaces any earlier value, so the list ends with exactly
                        // one entry.
                        display_values.Clear();
                        display_values.Add(form.SelectedAttributeValue);
                        return ActionResult.Success;
                    }
                }

                // Any dialog result other than OK ends here, leaving display_values as it was.
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                // Any exception from client creation, parsing or the form is logged in full, its
                // message is shown to the user, and it does not reach the caller.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage(ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Turns exceptions from Deserialise into a failed ClientResult that carries the exception
        /// message, logging the full exception as a warning.
        /// </summary>
        private static ClientResult<CategoryAttributeHandle> ParseAttributeInfoString(ILogger logger, string attribute_info_string)
        {
            try
            {
                var cat = CategoryAttributeHandle.Deserialise(attribute_info_string);
                return ClientResult.Ok(cat);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
                return (ClientResult<CategoryAttributeHandle>)ClientResult.Error(ex.Message);
            }
        }
    }
}
