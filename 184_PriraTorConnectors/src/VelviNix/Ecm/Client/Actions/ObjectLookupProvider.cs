/*
 * Runs a configured CMIS lookup query through the ECM client and writes one formatted value from
 * the first result into the field. ShowBrowseDialog creates a client from the connection settings
 * and reads the field settings through LoadSettings. It then fills placeholders into the query,
 * runs SearchView, and either formats the first result with the Return Field template or applies
 * the empty-result rule. Every outcome ends as CONTINUE or FAIL, and exceptions are logged and
 * turned into FAIL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions
{
    internal class ObjectLookupProvider : IKfiBrowse
    {
        private const string LOOKUP_QUERY = "LookupQuery";
        private const string RETURN_FIELD = "ReturnField";
        private const string EMPTY_RESULT_HANDLING = "EmptyResultHandling";
        private const string RETURN_SUCCESS = "Return Success";
        private const string RETURN_ERROR = "Return Error";

        /// <summary>
        /// The order here is the order offered by the list setting. The strings must match the ones
        /// LoadSettings switches on, or a saved choice will not map to its option.
        /// </summary>
        private static readonly string[] EMPTY_RESULT_HANDLING_OPTIONS =
        {
            RETURN_SUCCESS,
            RETURN_ERROR
        };

        private readonly IClientConnector _connector;

        public ObjectLookupProvider(IClientConnector connector)
        {
            _connector = connector;
        }

        /// <summary>
        /// Registers the three field settings. The empty-result list is fixed to these two options
        /// and defaults to Return Error.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddTextSetting(LOOKUP_QUERY, "Lookup Query",
                "Enter the CMIS query to find an index when using the Lookup Value option (i.e. \"SELECT * FROM t1indexentrytype WHERE cmis:indexnumber = 11 AND ( cmis:levelNumber = 1 AND cmis:userInteger1 = <<F3>>)\"). Prefix placeholders with a tilde (~) to bypass character escaping (For example, \"subject/~<<F1>>\").");

            kfi_field_settings.AddListSetting(EMPTY_RESULT_HANDLING, "Empty Result Handling",
                "Handling to use when Lookup Query returns no results.", ConnectorEditModes.Fixed, RETURN_ERROR,
                EMPTY_RESULT_HANDLING_OPTIONS);

            kfi_field_settings.AddTextSetting(RETURN_FIELD, "Return Field",
                "Enter the format of the value to return from the lookup results using index level and field placeholders (ie. {1:parcelno}). Use URL as the field name to obtain the index URL (i.e. subject/3/1).\n\nNote: If multiple indexes exist at the specified level, only the first index will be returned.");

            return true;
        }

        private static ObjectLookupProviderSettings LoadSettings(ISettings action_settings)
        {
            // Any stored handling value other than the two option strings, including null, falls
            // to ReturnSuccess. So only an exact "Return Error" makes an empty result fail.
            return new ObjectLookupProviderSettings
            {
                LookupQuery = action_settings[LOOKUP_QUERY].Value,
                ReturnField = action_settings[RETURN_FIELD].Value,
                EmptyResultHandling = action_settings[EMPTY_RESULT_HANDLING].Value switch
                {
                    RETURN_SUCCESS => EmptyResultHandlingOptions.ReturnSuccess,
                    RETURN_ERROR => EmptyResultHandlingOptions.ReturnError,
                    _ => EmptyResultHandlingOptions.ReturnSuccess
                }
            };
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // The field is an output field with no hidden data, so its value comes only from
            // ShowBrowseDialog.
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

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // Without a client the action fails at once and display_values is left as it was.
                if (!_connector.CreateClient(context, connection_settings, out IEcmClient client))
                {
                    return ActionResult.FAIL;
                }

                var settings = LoadSettings(kfi_field_settings);

                // Placeholders from the context are filled into the query before it is sent. The
                // setting's help text describes a tilde prefix that skips character escaping.
                var lookupQuery = LookupQueryUtil.EscapeAndReplacePlaceholders(context, settings.LookupQuery);

                context.Logger.LogInformation("Executing lookup for index field value");

                var result = client.SearchView(lookupQuery);

                // A failed search is reported before the empty check, so Empty Result Handling
                // applies only to searches that succeeded.
                if (!result.Success)
                {
                    context.Logger.LogInformation("Lookup query failed, returning error");
                    context.LogUserErrorMessage("Lookup query failed.");
                    return ActionResult.FAIL;
                }

                if (!result.Value.Any())
                {
                    // Both options return here, so the First() call below is reached only when the
                    // search returned at least one result.
                    switch (settings.EmptyResultHandling)
                    {
                        case EmptyResultHandlingOptions.ReturnSuccess:
                            context.Logger.LogInformation("Lookup query produced no results, returning success");
                            // Clearing and then adding an empty string leaves the field holding
                            // exactly one blank value rather than its previous content.
                            display_values.Clear();
                            display_values.Add("");
                            return ActionResult.CONTINUE;
                        case EmptyResultHandlingOptions.ReturnError:
                            context.Logger.LogInformation("Lookup query produced no results, returning error");
                            context.LogUserErrorMessage("Lookup query produced no results.");
                            return ActionResult.FAIL;
                    }
                }

                // Only the first result feeds the Return Field template and any further matches
                // are ignored, so the query should narrow or order its results when several can
                // match.
                var replacer = new IndexPlaceholderReplacer(context.Logger, result.Value.First());
                var replacedValue = replacer.ReplaceText(settings.ReturnField);
                context.Logger.LogInformation("Lookup value = " + replacedValue);

                // Replaces whatever the field held so it ends with exactly one formatted string.
                display_values.Clear();
                display_values.Add(replacedValue);

                return ActionResult.CONTINUE;
            }
            catch (Exception ex)
            {
                // Any exception, including one from reading settings or formatting, ends as FAIL.
                // The full exception goes to the log and its message is shown to the user.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.FAIL;
            }
        }
    }
}
