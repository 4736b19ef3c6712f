/*
 * Lookup fields that run one search through the records-manager client and use the names found
 * both as the field's drop-down list and as the browse answer. The abstract base always reports a
 * list-and-browse field type. Its GetFieldValues routes through WithClient into the subclass's
 * Browse and treats a null result as an error. The query provider builds a single AND filter from
 * its settings and calls SearchForObjectValue. The classification provider calls
 * SearchForClassifications with a result cap and keeps only the names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.HPRecordsManager.Library;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.HPRecordsManager.Client.Actions
{
    /// <summary>
    /// A lookup: the values its search finds, both as the field's list and as the browse's answer.
    /// </summary>
    internal abstract class KfiLookupProvider(Connector connector) : KfiBrowseProvider(connector)
    {
        /// <summary>
        /// The field type is fixed: no setting changes it, so every lookup shows both a value list
        /// and a browse button.
        /// </summary>
        public override ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.SimpleListAndBrowseDialog;
            return ActionResult.Success;
        }

        /// <summary>
        /// Browse gets the first current display value as current_value, or null when the list is
        /// empty; hidden_values is never read or written.
        /// </summary>
        public override ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
            => WithClient(context, connection_settings, client =>
            {
                var values = Browse(context, kfi_field_settings, client, display_values.FirstOrDefault());
                // On a null result the caller's display_values stay as they were and Error is
                // returned, so a failed search never empties the list.
                if (values == null)
                    return ActionResult.Error;

                // The list is replaced outright rather than merged: for example, an old list of
                // "A" followed by results "X" and "Y" becomes just "X" and "Y".
                display_values.Clear();
                display_values.AddRange(values);
                return ActionResult.Success;
            });
    }

    /// <summary>
    /// Searches the records (of all types, or of the record type named) or the locations by one field, and gives each
    /// found object's values in the return format ({Number} - {Title}, ...).
    /// </summary>
    internal sealed class KfiLookupQueryProvider(Connector connector) : KfiLookupProvider(connector)
    {
        /// <summary>
        /// Setting keys; they must match the names registered in SettingDefinitions, since Browse
        /// reads the values back by these strings.
        /// </summary>
        private const string OBJECT_TYPE = "ObjectType";
        private const string SEARCH_FIELD = "SearchField";
        private const string SEARCH_OPERATOR = "SearchOperator";
        private const string SEARCH_VALUE = "SearchValue";
        private const string RETURN_FORMAT = "ReturnFormat";
        private const string RETURN_TYPE = "ReturnType";

        public override bool SettingDefinitions(IContext context, ISettings settings)
        {
            settings.AddTextSetting(OBJECT_TYPE, "Object Type", "Record, a record type name, or Location", default_value: "Record");
            settings.AddTextSetting(SEARCH_FIELD, "Search Field", "The field to search by (e.g. Title, Number, ExternalId, or a user field's name)", default_value: "Title");
            settings.AddListSetting(SEARCH_OPERATOR, "Search Operator", "How the value matches", ConnectorEditModes.GuidedEntry, "ContainsWords", new[] { "ContainsWords", "Contains", "Equals" });
            settings.AddTextSetting(SEARCH_VALUE, "Search Value", "The value to search for (placeholders allowed)");
            settings.AddTextSetting(RETURN_FORMAT, "Return Format", "The value given for each object found, its properties in braces", default_value: "{Number}");
            // The choices are the enum's member names, so the value stored can be parsed back by
            // name in Browse.
            settings.AddListSetting(RETURN_TYPE, "Return Type", "The first object found, the only one (empty when several are found), or all", ConnectorEditModes.GuidedEntry,
                nameof(SearchResultReturnType.First), Enum.GetNames<SearchResultReturnType>());
            return true;
        }

        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
        {
            // Only the search value goes through Setting; the object type, field, operator and
            // return format are read as raw Value strings.
            var filter = new SearchFilter { LogicalOperator = LogicalOperators.And, Field = settings[SEARCH_FIELD].Value, Operator = settings[SEARCH_OPERATOR].Value, Value = Setting(context, settings, SEARCH_VALUE) };
            // The parse ignores case; an empty or unrecognised stored value falls back to First
            // instead of failing.
            var return_type = Enum.TryParse<SearchResultReturnType>(settings[RETURN_TYPE].Value, true, out var type) ? type : SearchResultReturnType.First;
            var found = client.SearchForObjectValue(settings[OBJECT_TYPE].Value, new List<SearchFilter> { filter }, settings[RETURN_FORMAT].Value, return_type);
            // The client gives null on failure; the message logs the object type, field, operator
            // and value, and the null passes up so GetFieldValues reports Error. current_value is
            // not used.
            if (found == null)
                context.LogUserErrorMessage($"Lookup query failed - {settings[OBJECT_TYPE].Value} {filter.Field} {filter.Operator} '{filter.Value}'");
            return found;
        }
    }

    /// <summary>The classifications whose names match the filter string, by their names.</summary>
    internal sealed class ClassificationLookupProvider(Connector connector) : KfiLookupProvider(connector)
    {
        private const string FILTER = "Filter";
        private const string MAX_RESULTS = "MaxResults";

        public override bool SettingDefinitions(IContext context, ISettings settings)
        {
            settings.AddTextSetting(FILTER, "Search Filter", "The classification search string (placeholders allowed)");
            settings.AddTextSetting(MAX_RESULTS, "Maximum Results", "The most classifications to list", ConnectorTextBoxValidations.PositiveIntegerValidation, "100");
            return true;
        }

        protected override IEnumerable<string> Browse(IContext context, ISettings settings, IRecordsManagerClient client, string current_value)
        {
            // A MaxResults value that does not parse as an int, such as an empty string, falls
            // back to 100.
            var result = client.SearchForClassifications(Setting(context, settings, FILTER), int.TryParse(settings[MAX_RESULTS].Value, out var max) ? max : 100);
            if (!result.IsSuccess)
            {
                context.LogUserErrorMessage($"Classification lookup failed - {result.Error.Message}");
                return null;
            }
            // Select is lazy, so the names are produced only when GetFieldValues enumerates them
            // in AddRange, while still inside the client call.
            return result.Value.Select(c => c.Name);
        }
    }
}
