using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.HPRecordsManager.Common;
using PriraTor.Connectors.HPRecordsManager.Library;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// Fills a single-select field from the first classification matched by a configured query,
    /// formatting the display and optional hidden values from its properties.
    /// </summary>
    internal class ClassificationLookupProvider : IKfiBrowse, IActionProvider
    {
        private const string SEARCH_QUERY = "SearchQuery";
        private const string DISPLAY_VALUE_FORMAT = "DisplayValueFormat";
        private const string HIDDEN_VALUE_FORMAT = "HiddenValueFormat";

        private const string MATCH_CONDITION = "MatchCondition";
        private const string MATCH_FIRST = "First";
        private const string MATCH_SINGLE_ONLY = "Single Only";
        private static readonly string[] MATCH_CONDITIONS = new[] { MATCH_FIRST, MATCH_SINGLE_ONLY };

        private readonly Connector _connector;

        public ClassificationLookupProvider(Connector connector)
        {
            _connector = connector ?? throw new ArgumentNullException(nameof(connector));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(SEARCH_QUERY, "Search Query", "The Classification search string (e.g. \"title=\"<<F1>>\" and recordType[name=Document]\"). Placeholder substitutions will be escaped as string literals.");
            setting_definitions.AddListSetting(MATCH_CONDITION, "Match Condition", "Specify the match condition:\n\n• First = Select the first result when one or more results are found\n• Single Only - Select exactly one result only.", ConnectorEditModes.ListOnly, MATCH_FIRST, MATCH_CONDITIONS);

            setting_definitions.AddTextSetting(DISPLAY_VALUE_FORMAT, "Display Value Format", "Specify the format to use for the display value returned from the selected item (e.g. \"{Title}\")", default, "{Title}");
            setting_definitions.AddTextSetting(HIDDEN_VALUE_FORMAT, "Output Value Format", "Specify the format to use for the output value returned from the selected item (e.g. \"{Uri}\")");

            return true;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // The field carries hidden data only when an output format is configured.
            returns_hidden_data = !string.IsNullOrEmpty(kfi_field_settings[HIDDEN_VALUE_FORMAT].Value);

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
            if (string.IsNullOrEmpty(kfi_field_settings[SEARCH_QUERY].Value))
            {
                context.Logger.LogWarning("A valid search filter is required");
                context.LogUserErrorMessage("A valid search query is required");
                return ActionResult.Error;
            }

            if (string.IsNullOrEmpty(kfi_field_settings[DISPLAY_VALUE_FORMAT].Value))
            {
                context.Logger.LogWarning("A valid display filter is required");
                context.LogUserErrorMessage("A valid display format is required");
                return ActionResult.Error;
            }

            if (!_connector.GetConnection(context, connection_settings, out var connection, out var message))
            {
                context.LogUserErrorMessage($"Connect failed - {message}");
                return ActionResult.Error;
            }

            try
            {
                //First of all replace all placeholders with the escaped version
                var match_first_only = kfi_field_settings[MATCH_CONDITION].Value == MATCH_SINGLE_ONLY;
                // Placeholder values are escaped before they go into the query, so a value holding
                // a quote, comma or backslash cannot end the literal early.
                var query = ReplacePlaceholdersWithEscaping(kfi_field_settings[SEARCH_QUERY].Value ?? "", context);
                var display_format = kfi_field_settings[DISPLAY_VALUE_FORMAT].Value;
                var hidden_format = kfi_field_settings[HIDDEN_VALUE_FORMAT].Value;

                // Single Only asks for two results so a second match can be detected and the field
                // left empty; First needs only one. The variable name reads the other way round:
                // it is true for Single Only.
                var max_results = match_first_only ? 2 : 1;

                ClientResult<List<ClassificationInfo>> results = null;
                results = connection.ClientProxy.SearchForClassifications(query, max_results);

                if (!results.IsSuccess)
                {
                    context.LogUserErrorMessage(results.Error.Message);
                    return ActionResult.Error;
                }

                // Both lists are cleared only after a successful search, so a failed search leaves
                // the previous values in place.
                display_values.Clear();
                hidden_values.Clear();

                if (results.Value.Count > 0)
                {
                    // With Single Only, more than one match still returns Success with empty
                    // lists, which clears the field instead of reporting an error.
                    if (match_first_only && results.Value.Count > 1)
                    {
                        context.Logger.LogWarning("Cannot match Single Only as multiple classifications were found. Returning no result");
                        //Return success with no matched item
                    }
                    else
                    {
                        var first_result = results.Value.First();
                        context.Logger.LogInformation($"Found classification {first_result.Uri}");

                        display_values.Add(ReplaceClassificationPropertyPlaceholders(context.Logger, display_format, first_result));
                        // The hidden list stays empty when no output format is set, matching
                        // FieldReturnsHiddenData.
                        if (!string.IsNullOrEmpty(hidden_format))
                        {
                            hidden_values.Add(ReplaceClassificationPropertyPlaceholders(context.Logger, hidden_format, first_result));
                        }
                    }
                }

                return ActionResult.Success;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"Lookup Classification error - {ex.Message}");
                return ActionResult.Error;
            }
            finally
            {
                // The connection is released on every path after GetConnection succeeds, including
                // early returns and exceptions.
                _connector.ReleaseConnection(context, connection);
            }
        }

        //The query can contain placeholders such as <<F1>> that needs to be replaced with the field value. However because they will break the query they will need to 
        //be quoted with an escape (\) character before they are passed. This method replaces all the placeholders with an 'escaped' version so that they can then be
        //placed inside a query where they will have the correct replacement value needed for the query
        private static string ReplacePlaceholdersWithEscaping(string input_text, IContext context)
        {
            // Each distinct placeholder is resolved once; Distinct ignores case, and
            // string.Replace is ordinal, so a repeat differing only in case keeps its raw text.
            var matches = Regex.Matches(input_text, @"<<[^>]+>>").Cast<Match>().Select(match => match.Value).Distinct(StringComparer.CurrentCultureIgnoreCase);

            var result = input_text;
            foreach (var ph in matches)
            {
                //Find the replacement value
                var replacement = context.ReplacePlaceholders(ph);

                //Escape ", \ and , characters that would break the query
                var escaped_replacement = Regex.Replace(replacement, "([\",\\\\])", @"\$&");

                //Replace the placeholder with the escaped replacement
                result = result.Replace(ph, escaped_replacement);
            }

            return result;
        }

        private static string ReplaceClassificationPropertyPlaceholders(ILogger log, string input_text, IClassificationInfo classification)
        {
            // Replaces each {Name} token with the matching classification property, e.g.
            // "{IdNumber} - {Title}" gives the id number, a dash and the title.
            return Regex.Replace(input_text, @"\{([^\}]+)\}", match => GetClassificationPropertyValue(log, classification, match.Groups[1].Value));
        }

        private static string GetClassificationPropertyValue(ILogger logger, IClassificationInfo classification, string property_name)
        {
            logger.LogDebug($"Getting classification property: {property_name}");

            // Property names match case-insensitively, so {title} and {TITLE} both read Title.
            switch (property_name.ToUpperInvariant())
            {
                case "IDNUMBER":
                    return classification.IdNumber;

                case "NAME":
                    return classification.Name;

                case "TITLE":
                    return classification.Title;

                case "URI":
                    return classification.Uri.ToString();
            }

            logger.LogDebug($"Could not find property '{property_name}'");
            // An unknown name gives null, which Regex.Replace treats as empty, so the token
            // disappears from the output.
            return default;
        }
    }
}
