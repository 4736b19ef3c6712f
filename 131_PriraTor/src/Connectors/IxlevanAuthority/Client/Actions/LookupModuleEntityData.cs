/*
 * Looks up one or more field values through the connector's session client and writes one
 * formatted result into the caller's display list. ShowBrowseDialog gets a session, reads the
 * lookup query (with placeholders replaced) and the return field setting, and turns the return
 * field into a list of field names. It calls GetModuleData once per name with the same query, then
 * builds the output. On a failed lookup it puts back the display values it cleared.
 * SettingDefinitions registers the two text settings that ShowBrowseDialog reads back by the same
 * keys.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.IxlevanAuthority.Client.Actions
{
    /// <summary>
    /// Examples:
    /// Lookup Query: "AUPRPARC.PCL_NUM=87"
    /// Return Field: "ASS_NUM"
    /// 
    /// Lookup Query: "RECMGMT.REC_NUM=" + AUPRPARC.PRPERTY_ID.ToString() + "&RECMGMT.EX_VISIT_ON_ACT>=17/09/2014"
    /// Return Field: "REC_LABEL"
    /// </summary>
    class LookupModuleEntityData : IKfiBrowse
    {
        private const string LOOKUP_QUERY = "LookupQuery";
        private const string RETURN_FIELD = "ReturnField";
        /// <summary>
        /// Captures the text between a pair of braces, stopping at the first closing brace, so
        /// "{ASS_NUM} / {REC_LABEL}" yields ASS_NUM and REC_LABEL.
        /// </summary>
        private static readonly Regex RETURN_FORMAT_REGEX = new Regex(@"{([^\}]+)}");

        private readonly Connector _connector;

        public LookupModuleEntityData(Connector connector)
        {
            // A null connector fails here at construction rather than later in ShowBrowseDialog.
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // The keys given here are the ones ShowBrowseDialog uses to read kfi_field_settings.
            setting_definitions.AddTextSetting(LOOKUP_QUERY, "Lookup Query", "Enter the lookup query. For example, 'AUPRPARC.PCL_NUM=87' finds a property using property number 87.");
            setting_definitions.AddTextSetting(RETURN_FIELD, "Return Field", "Enter the field to return from lookup. For example, 'ASS_NUM' returns the asset number value.");

            return true;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Text;
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            throw new NotSupportedException();
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            // Without a session there is no client to query, so the action fails before reading
            // any settings.
            if (!_connector.GetOrCreateSession(context, connection_settings, out ClientSession session))
            {
                return ActionResult.Failed;
            }

            try
            {
                // Placeholders are replaced only in the query, so the return field is used exactly
                // as entered.
                string lookupQuery = context.ReplacePlaceholders(kfi_field_settings[LOOKUP_QUERY].Value);

                if (string.IsNullOrEmpty(lookupQuery))
                {
                    context.Logger.LogWarning("Lookup Query parameter must have a value");
                    context.LogUserErrorMessage("Lookup Query parameter must have a value.");
                    return ActionResult.Failed;
                }

                string returnField = kfi_field_settings[RETURN_FIELD].Value;

                if (string.IsNullOrEmpty(returnField))
                {
                    context.Logger.LogWarning("Return Field parameter must have a value");
                    context.LogUserErrorMessage("Return Field parameter must have a value.");
                    return ActionResult.Failed;
                }

                // parse return fields from template
                List<string> return_fields = new List<string>();

                // A return field with at least one {name} token is treated as a template, and only
                // the token names are looked up. Otherwise the whole text is the single field
                // name.
                if (RETURN_FORMAT_REGEX.IsMatch(returnField))
                {
                    foreach (Match rf in RETURN_FORMAT_REGEX.Matches(returnField))
                    {
                        return_fields.Add(rf.Groups[1].Value);
                    }
                }
                else
                {
                    return_fields.Add(returnField);
                }

                // get the current display values
                List<string> current_display_values = display_values.ToList();

                // get field values
                Dictionary<string, string> results = new Dictionary<string, string>();

                // The list is emptied before any lookup. The copy taken just above is what lets
                // the failure branch restore it.
                display_values.Clear();

                foreach (string return_field in return_fields)
                {
                    // Each field is a separate call with the same query. The first failure stops
                    // the loop, so later fields are not requested.
                    if (session.Client.GetModuleData(lookupQuery, return_field, out string data_value, out string error_message))
                    {
                        context.Logger.LogInformation($"Executing GetModuleData: {LOOKUP_QUERY}='{lookupQuery}' {RETURN_FIELD}='{return_field}'");
                        context.Logger.LogInformation($"New field value: {data_value}");
                        results.Add(return_field, data_value);
                    }
                    else
                    {
                        context.Logger.LogWarning($"Lookup Value failed: {error_message}");
                        context.LogUserErrorMessage($"Lookup Value failed: {error_message}");

                        // Restores the caller's original display values so a failed lookup leaves
                        // the list as it was.
                        display_values.AddRange(current_display_values);
                        return ActionResult.Failed;
                    }
                }

                // create outputs
                string final_result;

                // Repeats the template test so the output is built the same way the field names
                // were parsed.
                if (RETURN_FORMAT_REGEX.IsMatch(returnField))
                {
                    // Each {name} token is replaced by its looked-up value and all other text is
                    // kept. With ASS_NUM=12 and REC_LABEL=X, "{ASS_NUM} ({REC_LABEL})" becomes "12
                    // (X)".
                    final_result = RETURN_FORMAT_REGEX.Replace(returnField, (Match match) =>
                    {
                        string key = match.Groups[1].Value;
                        return results[key];
                    });
                }
                else
                {
                    // In the plain case the only key added to results is the whole return field
                    // text.
                    final_result = results[returnField];
                }

                // On success the display list holds exactly this one combined value.
                display_values.Add(final_result);

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                // Any exception, including a missing setting key, is logged in full and shown to
                // the user by its message only.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Browse module links exception: {ex.Message}");
                return ActionResult.Failed;
            }
        }
    }
}
