/*
 * Reads the default property values of a Quick Add Profile from the ECM client and writes one
 * string built from them into the field. ShowBrowseDialog creates a client and loads the profile
 * ID, with context placeholders filled in, along with the result format. It then fetches the
 * profile defaults and has ReplacePropertyPlaceholders substitute each {property} token in the
 * format. A failed client call or any exception ends as FAIL with a message for the user.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions
{
    public class QueryQuickAddProfile : IKfiBrowse
    {
        private const string QUICK_ADD_PROFILE_ID = "QuickAddProfileId";
        private const string RESULT_FORMAT = "ResultFormat";
        
        private readonly CmisConnector _connector;

        public QueryQuickAddProfile(CmisConnector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Declares the field as output-only with no hidden data, so it is filled only through
        /// ShowBrowseDialog.
        /// </summary>
        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.CONTINUE;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            throw new NotSupportedException();
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Output;
            return ActionResult.CONTINUE;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(
                QUICK_ADD_PROFILE_ID, "Quick Add Profile ID",
                "The ID of the Quick Add Profile to query");

            setting_definitions.AddTextSetting(RESULT_FORMAT, "Result Format",
                "Enter the format of the value to return using QAP property placeholders (e.g. {cmis:Author}).");

            return true;
        }

        /// <summary>
        /// Only the profile ID gets context placeholders filled here. The result format stays raw
        /// because its braces are filled later from the profile's properties, not from the context.
        /// </summary>
        private static QueryQuickAddProfileSettings LoadSettings(IContext context, ISettings kfi_field_settings)
        {
            return new QueryQuickAddProfileSettings
            {
                QuickAddProfileId = context.ReplacePlaceholders(kfi_field_settings[QUICK_ADD_PROFILE_ID].Value),
                ResultFormat = kfi_field_settings[RESULT_FORMAT].Value
            };
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // Without a client the action fails before any settings are read or values
                // written.
                if (!_connector.CreateClient(context, connection_settings, out IEcmClient client))
                {
                    return ActionResult.FAIL;
                }

                var settings = LoadSettings(context, kfi_field_settings);

                var result = client.GetQuickAddProfileDefaults(settings.QuickAddProfileId);
                if (result.Success)
                {
                    var returnValue = ReplacePropertyPlaceholders(context.Logger, settings.ResultFormat, result.Value);

                    display_values.Clear();
                    display_values.Add(returnValue);
                    return ActionResult.CONTINUE;
                }

                // On a failed call the client's own error message is shown and display_values
                // keeps its previous content.
                context.LogUserErrorMessage(result.ErrorMessage);
                return ActionResult.FAIL;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.FAIL;
            }
        }

        private static string ReplacePropertyPlaceholders(
            ILogger logger, string input_string, IDictionary<string, object> properties)
        {
            // A null format gives an empty string. The pattern needs at least one non-brace
            // character between the braces, so "{}" stays in the output as literal text.
            return Regex.Replace(input_string ?? "", @"\{[^\}]+\}", match =>
            {
                // Strips the braces, so "{cmis:Author}" becomes the key "cmis:Author".
                var propertyId = match.Value[1..^1];
                if (properties.ContainsKey(propertyId))
                {
                    logger.LogDebug($"Getting property by id '{propertyId}'");

                    var value = properties[propertyId];
                    if (value != null)
                    {
                        // Multi-valued properties arrive as object arrays and are joined, so
                        // ["a","b"] gives "a~~b".
                        if (value is object[] values)
                        {
                            logger.LogDebug("Joining array values using delimiter ~~");
                            return string.Join("~~", values);
                        }

                        return value.ToString();
                    }
                }
                else
                {
                    logger.LogDebug($"Could not find property id '{propertyId}'");
                }

                // A missing key or a null value both replace the token with an empty string. For
                // example, "By {cmis:Author}" with no Author gives "By ".
                return "";
            });
        }
    }
}
