/*
 * Fills a desktop field browse with tracking category options, optionally limited to one category
 * named in a text setting. The dialog and the plain value request both run the same fetch. Options
 * come from the cached tracking category list, are filtered by category name, flattened and sorted
 * by option name. They are written into two parallel lists: names for display, ids as hidden data.
 * Any failure is logged, reported to the user and returned as an error result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;

namespace PriraTor.Connectors.Xero.Client.Actions
{
    /// <summary>
    /// The "Lookup Tracking Category Options" field browse the desktop connector registers: the options of the tracking
    /// category named in its setting (of every category when none is named), shown by name and returned with the
    /// option's id as hidden data.
    /// </summary>
    internal class LookupTrackingCategoryOptions : IKfiBrowse
    {
        /// <summary>
        /// SettingDefinitions registers this key and GetFieldValues reads it back, so both must use
        /// this constant.
        /// </summary>
        private const string TRACKING_CATEGORY = "TrackingCategory";

        private readonly Connector _connector;

        public LookupTrackingCategoryOptions(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(TRACKING_CATEGORY, "Tracking Category",
                "The name of the tracking category whose options are listed. Leave empty for the options of every category.", ConnectorTextBoxValidations.None, "");
            return true;
        }

        public ActionResult FieldReturnsHiddenData(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = true;
            return ActionResult.OK;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.SimpleList;
            return ActionResult.OK;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values) =>
            GetFieldValues(context, connection_settings, kfi_field_settings, display_values, hidden_values);

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                if (!_connector.CreateApiClient(context, connection_settings, out var client))
                {
                    return ActionResult.Error;
                }

                var category_name = context.ReplacePlaceholders(kfi_field_settings[TRACKING_CATEGORY].Value);
                // Asks for every category (no clause, 0 for no limit) and allows the tenant cache,
                // so repeated browses reuse one answer while it is fresh. GetResult blocks until
                // the answer arrives and rethrows the task's own exception, not an
                // AggregateException.
                var categories = client.GetTrackingCategoriesAsync(null, 0, true).GetAwaiter().GetResult();
                // An empty name keeps every category; otherwise names match ignoring case, e.g.
                // "region" matches "Region". A category with no options list adds nothing.
                var options = categories
                    .Where(c => string.IsNullOrEmpty(category_name) || string.Equals(c.Name, category_name, StringComparison.CurrentCultureIgnoreCase))
                    .SelectMany(c => c.Options ?? [])
                    .OrderBy(o => o.Name)
                    .ToList();
                context.Logger.LogInformation($"Found {options.Count} tracking category options");

                // Both lists are cleared and refilled from the same ordered options, so index i in
                // each describes the same option.
                display_values.Clear();
                hidden_values.Clear();
                display_values.AddRange(options.Select(o => o.Name));
                // Ids use the hyphenated "D" form; an option without an id gets an empty string so
                // the two lists stay the same length.
                hidden_values.AddRange(options.Select(o => o.TrackingOptionID?.ToString("D") ?? string.Empty));
                return ActionResult.OK;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage($"LookupTrackingCategoryOptions Ex: {ex.Message}");
                return ActionResult.Error;
            }
        }
    }
}
