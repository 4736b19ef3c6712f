/*
 * Implements the IKFI field-browse plugin: the constructor builds the list of user-configurable
 * parameters, and BrowseField reads those parameters back, resolves their placeholders and
 * branches on the selected browse mode to a record search, a script or calculation, or a
 * validation. All five search modes go through one generic path. BrowseField builds a
 * KfiBrowseParameters and a SearchForm for the record type, and PerformFieldBrowse runs the
 * primary and optional fallback query through ExecuteSearch. PerformFieldBrowse then decides
 * whether to return values directly, as a list, or through the modal form. EditCustomParameter
 * uses the same browse mode to open a property picker for query and format parameters, and
 * FieldReturnsHiddenData and FieldUsesOwnDialog answer from the same stored parameter values.
 * Validation modes report failure by setting Connection.Settings.ValidationErrorMessage and
 * writing a marker or message into values_out.
 */
using LanlaRioV2;
using PriraTor.Interfaces;
using ValsaRo.Forms;
using ValsaRo.Forms.Distributions;
using ValsaRo.Library;
using ValsaRo.Library.Enums;
using ValsaRo.Library.Exceptions;
using ValsaRo.Library.Models;
using ValsaRo.Library.Interfaces;
using ValsaRo.PriratorPluginUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ValsaRo.Properties;

namespace ValsaRo.Plugin
{
    /// <summary>
    /// Keeps the parameter definitions built once at construction and the connection whose Session
    /// serves every search, validation and script call; logging and settings go through static
    /// members of Connection instead.
    /// </summary>
    public class Kfi : PriraTor.Interfaces.IKFI
    {
        /// <summary>
        /// Filled once by the constructor and handed out unchanged by FieldBrowseParameters, so
        /// every caller receives this same array instance.
        /// </summary>
        UserConfigurableParameter[] _kfiParams;

        /// <summary>
        /// Choice lists for the multiple-choice parameters, computed once per instance from the
        /// enum labels; this one array backs both the primary and the fallback result-type
        /// parameters.
        /// </summary>
        private readonly string[] _searchResultTypes = EnumUtil.GetFieldLabels<SearchResultType>();
        private readonly string[] _searchFallbackActions = EnumUtil.GetFieldLabels<SearchFallbackAction>();
        private readonly string[] _existingValueActions = EnumUtil.GetFieldLabels<ExistingValueAction>();
        private readonly string[] _browseModes = EnumUtil.GetFieldLabels<BrowseMode>();
        private readonly string[] _validationMode = EnumUtil.GetFieldLabels<ValidationMode>();
        private readonly string[] _checkboxOptions = EnumUtil.GetFieldLabels<CheckboxOption>();

        /// <summary>
        /// Instance connection whose Session is bound into each search delegate and used for
        /// validation, configuration values and disposal after a SessionException.
        /// </summary>
        Connection _connection;

        public Kfi(Connection connection)
        {
            _connection = connection;
            Helper helper = new Helper();

            // The order of the Add calls below sets the order of the parameters in the array
            // returned by FieldBrowseParameters.
            List<UserConfigurableParameter> parameters = new List<UserConfigurableParameter>();

            // Browse mode has an empty default; BrowseField maps the stored label back to a
            // BrowseMode, and anything unmatched ends in the default case, which returns -1.
            parameters.Add(helper.CreateLookupParameter(
                   EnumUtil.FieldId(KfiParam.BrowseMode),
                   EnumUtil.FieldLabel(KfiParam.BrowseMode),
                   ParameterType.MultipleChoice,
                   "",
                   EnumUtil.FieldDescription(KfiParam.BrowseMode),
                   ref this._browseModes));


            // Free-text query; BrowseField resolves placeholders in it and unescapes line endings,
            // then each mode turns the resulting string into a query or model object.
            parameters.Add(helper.CreateParameter(
                   EnumUtil.FieldId(KfiParam.PrimarySearchTerm),
                   EnumUtil.FieldLabel(KfiParam.PrimarySearchTerm),
                   ParameterType.TextArea,
                   "",
                   EnumUtil.FieldDescription(KfiParam.PrimarySearchTerm))
                   );

            // Only used when the fallback action switches to the fallback search, or as the logged
            // term when ExecuteSearch is given QueryType.Fallback.
            parameters.Add(helper.CreateParameter(
                   EnumUtil.FieldId(KfiParam.FallbackSearchTerm),
                   EnumUtil.FieldLabel(KfiParam.FallbackSearchTerm),
                   ParameterType.TextArea,
                   "",
                   EnumUtil.FieldDescription(KfiParam.FallbackSearchTerm))
                   );

            // Defaults to All Items, so by default several hits from the primary query are listed
            // or shown in the form rather than returned directly.
            parameters.Add(helper.CreateLookupParameter(
                   EnumUtil.FieldId(KfiParam.PrimarySeachResultType),
                   EnumUtil.FieldLabel(KfiParam.PrimarySeachResultType),
                   ParameterType.MultipleChoice,
                   EnumUtil.FieldLabel(SearchResultType.AllItems),
                   EnumUtil.FieldDescription(KfiParam.PrimarySeachResultType),
                   ref this._searchResultTypes));

            // Governs the outcome only after PerformFieldBrowse has switched h_query_type to
            // Fallback.
            parameters.Add(helper.CreateLookupParameter(
                   EnumUtil.FieldId(KfiParam.FallbackSeachResultType),
                   EnumUtil.FieldLabel(KfiParam.FallbackSeachResultType),
                   ParameterType.MultipleChoice,
                   EnumUtil.FieldLabel(SearchResultType.AllItems),
                   EnumUtil.FieldDescription(KfiParam.FallbackSeachResultType),
                   ref this._searchResultTypes));

            // Defaults to Ignore, so by default a primary query with zero hits returns one empty
            // value instead of opening the search form.
            parameters.Add(helper.CreateLookupParameter(
                   EnumUtil.FieldId(KfiParam.SearchFallbackAction),
                   EnumUtil.FieldLabel(KfiParam.SearchFallbackAction),
                   ParameterType.MultipleChoice,
                   EnumUtil.FieldLabel(SearchFallbackAction.Ignore),
                   EnumUtil.FieldDescription(KfiParam.SearchFallbackAction),
                   ref this._searchFallbackActions));

            // Defaults to ReplaceExisting, so by default the primary search runs even when the
            // field already holds a value.
            parameters.Add(helper.CreateLookupParameter(
                   EnumUtil.FieldId(KfiParam.ExistingValueAction),
                   EnumUtil.FieldLabel(KfiParam.ExistingValueAction),
                   ParameterType.MultipleChoice,
                   EnumUtil.FieldLabel(ExistingValueAction.ReplaceExisting),
                   EnumUtil.FieldDescription(KfiParam.ExistingValueAction),
                   ref this._existingValueActions));

            // Checkbox modelled as a two-label choice; BrowseField and FieldUsesOwnDialog compare
            // the stored label with the Checked label.
            parameters.Add(helper.CreateLookupParameter(
                   EnumUtil.FieldId(KfiParam.DisplayAsList),
                   EnumUtil.FieldLabel(KfiParam.DisplayAsList),
                   ParameterType.MultipleChoice,
                   EnumUtil.FieldLabel(CheckboxOption.Unchecked),
                   EnumUtil.FieldDescription(KfiParam.DisplayAsList),
                   ref this._checkboxOptions));

            // BrowseField-type parameter edited through EditCustomParameter's placeholder picker;
            // for search modes it is a template filled from each result, and for script modes it
            // is the script source itself.
            parameters.Add(helper.CreateParameter(
                   EnumUtil.FieldId(KfiParam.DisplayValueFormat),
                   EnumUtil.FieldLabel(KfiParam.DisplayValueFormat),
                   ParameterType.BrowseField,
                   "",
                   EnumUtil.FieldDescription(KfiParam.DisplayValueFormat)));

            // An empty hidden format makes FieldReturnsHiddenData report 0.
            parameters.Add(helper.CreateParameter(
                   EnumUtil.FieldId(KfiParam.HiddenValueFormat),
                   EnumUtil.FieldLabel(KfiParam.HiddenValueFormat),
                   ParameterType.BrowseField,
                   "",
                   EnumUtil.FieldDescription(KfiParam.HiddenValueFormat)));

            // Passed through placeholder replacement only; unlike the query and format strings,
            // line endings in it are not unescaped.
            parameters.Add(helper.CreateParameter(
                   EnumUtil.FieldId(KfiParam.DefaultSearchFormText),
                  EnumUtil.FieldLabel(KfiParam.DefaultSearchFormText),
                  ParameterType.String,
                 "",
                  EnumUtil.FieldDescription(KfiParam.DefaultSearchFormText)));



            // Frozen to an array here so that FieldBrowseParameters can return it without copying.
            _kfiParams = parameters.ToArray();
        }

        /// <summary>
        /// Returns true when values_out and hidden_values_out hold an answer, and false when the
        /// form is cancelled or throws; on false both arrays are left as the caller passed them.
        /// The order is: try the primary query, optionally try the fallback, return directly if the
        /// result-type rule is met, otherwise show a list or the modal form.
        /// </summary>
        bool PerformFieldBrowse<T>(BcSession session, KfiBrowseParameters<T> browse_parameters, ref string[] values_out, ref string[] hidden_values_out, SearchForm<T> search_form) where T : ISearchableModel
        {
            Connection.Logger.LogInfoDetail("Using Query settings: PrimarySearchResultType: {0}; SearchFallbackAction: {1}",
                browse_parameters.PrimarySearchResultType, browse_parameters.SearchFallbackAction);

            // Only the first element is checked, so an array whose first slot is null or empty
            // counts as an empty field even if later slots hold text.
            var existing_value_exists = false;
            if (values_out.Count() > 0 && !string.IsNullOrEmpty(values_out[0]))
            {
                existing_value_exists = true;
            }

           
            // Starts as Primary and flips to Fallback only when a fallback query is tried; the
            // switch below uses it to pick which result-type setting applies.
            var h_query_type = QueryType.Primary;
            // Stays default (null for reference types) until CreateNewQueryObject fills it, and
            // the same variable is reused for the fallback query.
            T first_query = default;
            // Starts empty so that an empty or unparsable query term leads to the zero-hit
            // handling and the form or list path.
            var results = new List<T>();


            // With no primary term the automatic search is skipped entirely and control goes
            // straight to the existing-value and form or list logic with no results.
            if (!string.IsNullOrEmpty(browse_parameters.PrimarySearchTerm))
            {
                // A field that already has a value is searched automatically only when the action
                // is ReplaceExisting; otherwise it skips to the code after this block.
                if (!existing_value_exists || browse_parameters.ExistingValueAction == ExistingValueAction.ReplaceExisting)
                {
                    // If the term cannot be turned into a query object, no search runs and results
                    // stays empty, which is handled the same as zero hits.
                    if (BcPluginFunctions.CreateNewQueryObject(browse_parameters.PrimarySearchTerm, ref first_query))
                    {
                        results = ExecuteSearch(session, browse_parameters, h_query_type, first_query);
                    }

                    // Zero hits from the primary query, whether from the search or from a failed
                    // parse.
                    if (results.Count == 0)
                    {
                        // Ignore ends the browse with one-element arrays whose only slot is null,
                        // so no form opens and the field receives no value.
                        if (browse_parameters.SearchFallbackAction == SearchFallbackAction.Ignore)
                        {
                            Connection.Logger.LogInfoNormal($"No items to return");
                            values_out = new string[1];
                            hidden_values_out = new string[1];
                            return true;
                        }

                        // Any fallback action other than Ignore and UseFallbackSearch leaves the
                        // empty primary results in place and falls through to the form or list.
                        if ((browse_parameters.SearchFallbackAction == SearchFallbackAction.UseFallbackSearch))
                        {
                            Connection.Logger.LogInfoNormal($"Switching to Fallback search");
                            h_query_type = QueryType.Fallback;
                            // If the fallback term cannot be parsed, results remains the empty
                            // primary list while h_query_type already says Fallback.
                            if (BcPluginFunctions.CreateNewQueryObject(browse_parameters.FallbackSearchTerm, ref first_query))
                            {
                                results = ExecuteSearch(session, browse_parameters, h_query_type, first_query);
                            }
                        }
                    }
                    else if (results.Count > 1 && browse_parameters.PrimarySearchResultType == SearchResultType.SingleItem && browse_parameters.SearchFallbackAction == SearchFallbackAction.UseFallbackSearch)
                    {
                        // Several hits where exactly one was wanted also trigger the fallback.
                        // Example: primary SingleItem finds 3, fallback FirstItem finds 2, so the
                        // fallback case below returns the first of those 2.
                        Connection.Logger.LogInfoNormal($"Switching to Fallback search");
                        h_query_type = QueryType.Fallback;
                        if (BcPluginFunctions.CreateNewQueryObject(browse_parameters.FallbackSearchTerm, ref first_query))
                        {
                            results = ExecuteSearch(session, browse_parameters, h_query_type, first_query);
                        }
                    }

                    // Each case either returns a direct answer or breaks to the form or list path
                    // below with the current results.
                    switch (h_query_type)
                    {
                        case QueryType.Primary:
                            // return the (only) first one as the result
                            if (results.Count > 0 && browse_parameters.PrimarySearchResultType == SearchResultType.FirstItem)
                            {
                                // FirstItem takes the first entry in the order SearchMethod
                                // returned, however many were found.
                                Connection.Logger.LogInfoNormal($"Returning first found item using Primary query");
                                values_out = new string[] {
                                    BcPluginFunctions.ReplacePlaceholders(results.First(), browse_parameters.DisplayValueFormat)
                                };
                                hidden_values_out = new string[] {
                                    BcPluginFunctions.ReplacePlaceholders(results.First(), browse_parameters.HiddenValueFormat)
                                };
                                return true;
                            }
                            // return the first one as the result
                            else if (results.Count == 1 && browse_parameters.PrimarySearchResultType == SearchResultType.SingleItem)
                            {
                                // SingleItem with exactly one hit returns one-element arrays built
                                // from that item.
                                Connection.Logger.LogInfoNormal($"Returning Single found item using Primary query");
                                values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.DisplayValueFormat)).ToArray();
                                hidden_values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.HiddenValueFormat)).ToArray();
                                return true;
                            }
                            // return the all of the results as a list or form results
                            else if (results.Count > 1)
                            {
                                // return the primary results as a list
                                if ((browse_parameters.PrimarySearchResultType == SearchResultType.AllItems
                                     || browse_parameters.PrimarySearchResultType == SearchResultType.SingleItem))
                                {
                                    // Several hits with AllItems, or SingleItem with no fallback
                                    // configured, return every item formatted when DisplayAsList
                                    // is set; otherwise they break out to the form.
                                    if (browse_parameters.DisplayAsList)
                                    {
                                        Connection.Logger.LogInfoNormal($"Returning all found items using Primary query");
                                        values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.DisplayValueFormat)).ToArray();
                                        hidden_values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.HiddenValueFormat)).ToArray();
                                        return true;
                                    }
                                }
                            }
                            // Example of reaching here: AllItems with exactly one hit matches none
                            // of the branches (FirstItem, SingleItem or more than one), so that
                            // single result goes to the form or list path.
                            break;

                        case QueryType.Fallback:
                            // return the (only) first one as the result
                            if (results.Count > 0 && browse_parameters.FallbackSearchResultType == SearchResultType.FirstItem)
                            {
                                // Same rules as the primary case, but driven by
                                // FallbackSearchResultType.
                                Connection.Logger.LogInfoNormal($"Returning first item using Fallback query");
                                values_out = new string[] {
                                    BcPluginFunctions.ReplacePlaceholders(results.First(), browse_parameters.DisplayValueFormat)
                                };
                                hidden_values_out = new string[] {
                                    BcPluginFunctions.ReplacePlaceholders(results.First(), browse_parameters.HiddenValueFormat)
                                };
                                return true;
                            }
                            // return the first one as the result
                            else if (results.Count == 1 && browse_parameters.FallbackSearchResultType == SearchResultType.SingleItem)
                            {
                                // Exactly one fallback hit under SingleItem returns that item's
                                // formatted values.
                                Connection.Logger.LogInfoNormal($"Returning Single found item using Fallback query");
                                values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.DisplayValueFormat)).ToArray();
                                hidden_values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.HiddenValueFormat)).ToArray();
                                return true;
                            }
                            // return the all of the results as a list or form results
                            else if (results.Count > 1)
                            {
                                // return the fallback results as a list
                                if ((browse_parameters.FallbackSearchResultType == SearchResultType.AllItems
                                     || browse_parameters.PrimarySearchResultType == SearchResultType.SingleItem))
                                {
                                    // Several fallback hits are returned as a list only when
                                    // DisplayAsList is set; otherwise they go on to the form.
                                    if (browse_parameters.DisplayAsList)
                                    {
                                        Connection.Logger.LogInfoNormal($"Returning all found items using Fallback query");
                                        values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.DisplayValueFormat)).ToArray();
                                        hidden_values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.HiddenValueFormat)).ToArray();
                                        return true;
                                    }
                                }
                            }
                            // Falls through to the form or list path with the fallback results.
                            break;
                    }
                }
            }

            // If we get here then continue on with showing the search form to the user
            if (existing_value_exists && browse_parameters.ExistingValueAction == ExistingValueAction.ShowSearch)
            {
                // Reached with an existing value and ShowSearch, so the primary block above was
                // skipped. The search passes the default query object, and h_query_type only
                // decides which term ExecuteSearch logs.
                Connection.Logger.LogInfoNormal($"Executing search for all items");
                try
                {
                    results = ExecuteSearch(session, browse_parameters, h_query_type, default);
                }
                catch (Exception ex)
                {
                    // Any failure here is logged and turned into an empty result list, so the form
                    // still opens, just without entries.
                    results = new List<T>();
                    Connection.Logger.LogException(ex);
                }
                Connection.Logger.LogInfoNormal($"{results.Count} results found");
            }

            // Normalises a null or empty result to an empty list so the list and form paths below
            // can count and enumerate it.
            if (results == null || results.Count == 0)
            {
                results = new List<T>();
                Connection.Logger.LogInfoNormal($"0 results found");
            }

            // Display as a list

            if (browse_parameters.DisplayAsList)
            {
                // The list path returns true even with zero results, leaving two empty arrays;
                // BrowseField forces DisplayAsList in service mode, so in that mode the browse
                // always ends here and the form is never shown.
                Connection.Logger.LogInfoNormal($"Returning {results.Count} items as list");

                // Display and hidden arrays are built from the same list in the same order, so
                // index i in both refers to the same item.
                values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.DisplayValueFormat)).ToArray();
                hidden_values_out = results.Select(item => BcPluginFunctions.ReplacePlaceholders(item, browse_parameters.HiddenValueFormat)).ToArray();

                return true;
            }

            // Display as a standar form

            try
            {
                // Modal form path, used when not returning a list; any exception here is logged
                // and leads to false.
                Connection.Logger.LogInfoNormal($"Displaying {typeof(T).Name} Search Form");

                // Results must be assigned before ShowDialog so the form opens already populated.
                search_form.SearchResultItems = results;

                if (search_form.ShowDialog() == DialogResult.OK)
                {
                    Connection.Logger.LogInfoNormal($"Returning User selected item");
                    // The user's single selection is formatted with the same display and hidden
                    // templates as the direct-return paths.
                    var selected_item = search_form.SelectedItem;

                    values_out = new string[] {
                        BcPluginFunctions.ReplacePlaceholders(selected_item, browse_parameters.DisplayValueFormat)
                    };
                    hidden_values_out = new string[] {
                        BcPluginFunctions.ReplacePlaceholders(selected_item, browse_parameters.HiddenValueFormat)
                    };

                    return true;
                }
                else
                {
                    // Cancelling leaves values_out and hidden_values_out untouched and falls
                    // through to return false.
                    Connection.Logger.LogInfoNormal($"Search Form closed by user");
                }
            }
            catch (Exception ex)
            {
                Connection.Logger.LogException(ex);
            }
            finally
            {
                // The form is disposed here whether it returned OK, was cancelled or threw.
                search_form?.Dispose();
            }

            return false;
        }

        /// <summary>
        /// The query_type argument only selects which term text is logged; the actual search uses
        /// query_obj with SearchMode.Equals through the configured SearchMethod delegate.
        /// Exceptions from the delegate are logged and replaced by an empty list, so callers always
        /// get a list back.
        /// </summary>
        static List<T> ExecuteSearch<T>(BcSession session, KfiBrowseParameters<T> browse_parameters, QueryType query_type, T query_obj)
        {
            var results = new List<T>();
            var query_string = "";

            switch (query_type)
            {
                case QueryType.Primary:
                    query_string = browse_parameters.PrimarySearchTerm;
                    break;
                case QueryType.Fallback:
                    query_string = browse_parameters.FallbackSearchTerm;
                    break;
            }

            try
            {
                Connection.Logger.LogInfoNormal($"Executing Search using {query_type.ToString()} query: {query_string}");

                // The delegate is bound in BrowseField to the session's Search<T> for the record
                // type.
                results = browse_parameters.SearchMethod(query_obj, SearchMode.Equals);
            }
            catch (Exception ex)
            {
                results = new List<T>();
                Connection.Logger.LogException(ex);
            }

            Connection.Logger.LogInfoNormal($"{results.Count} results found");

            return results;
        }

        #region Kfi

        /// <summary>
        /// Returns 1 when the mode completed, including validations that failed and writes to
        /// values_out that did not happen; 0 when an existing value blocks the browse or
        /// PerformFieldBrowse returns false; 2 after a SessionException, when the session has been
        /// disposed; and -1 for any other exception.
        /// </summary>
        public int BrowseField(ref UserConfigurableParameter[] field_parameters, ref string[] values_out, ref string[] hidden_values_out)
        {
            // The stored parameter text is a label, so it is mapped back to the enum by label
            // here, while the result-type and action settings below are mapped by description.
            var browse_mode = EnumUtil.GetFieldIdByLabel<BrowseMode>(
                PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.BrowseMode)));

            // Placeholders are resolved before line endings are unescaped, for both query terms
            // and both formats, so the object parsers and templates see the final text.
            var query_string = CommonFunctions.UnEscapeLineEndings(Connection.Settings.ReplacePlaceholders(
                PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.PrimarySearchTerm)), true, false, false));

            var fallback_query_string = CommonFunctions.UnEscapeLineEndings(Connection.Settings.ReplacePlaceholders(
                PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.FallbackSearchTerm)), true, false, false));

            var display_format = CommonFunctions.UnEscapeLineEndings(Connection.Settings.ReplacePlaceholders(
                 PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.DisplayValueFormat)), true, false, false));

            var hidden_format = CommonFunctions.UnEscapeLineEndings(Connection.Settings.ReplacePlaceholders(
                PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.HiddenValueFormat)), true, false, false));

            // Only the exact Checked label turns the list mode on; an empty or unknown value means
            // the form is used.
            var display_as_list = EnumUtil.GetFieldIdByLabel<CheckboxOption>(
                PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.DisplayAsList))) == CheckboxOption.Checked;

            // Primary and fallback result types and the fallback and existing-value actions are
            // all read by description from the stored parameter text.
            var search_result_type_selection = EnumUtil.GetValueByDescription<SearchResultType>(
                PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.PrimarySeachResultType)));

            var search_fallback_type_selection = EnumUtil.GetValueByDescription<SearchResultType>(
                PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.FallbackSeachResultType)));

            var fallback_selection = EnumUtil.GetValueByDescription<SearchFallbackAction>(
                PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.SearchFallbackAction)));

            var exisitng_selection = EnumUtil.GetValueByDescription<ExistingValueAction>(
                PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.ExistingValueAction)));

            var default_search_text = Connection.Settings.ReplacePlaceholders(
                 PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.DefaultSearchFormText)), true, false, false);

            // Service mode forces list output because PerformFieldBrowse shows a modal form only
            // when DisplayAsList is false.
            if (Connection.Settings.IsServiceMode())
            {
                display_as_list = true;
            }

            // With an existing value and Ignore, the browse stops before any search, script or
            // validation runs, whatever the mode.
            if (values_out.Count() > 0 && !string.IsNullOrEmpty(values_out[0]) && exisitng_selection == ExistingValueAction.Ignore)
            {
                Connection.Logger.LogInfoDetail("BrowseField(): Field has existing values - Cancelling BrowseField");
                return 0;
            }

            // Receives messages by ref from the session's date, invoice-number and purchase-order
            // validators; it is declared once and shared by all cases.
            string tmp = "";

            try
            {
                Connection.Logger.LogInfoDetail("BrowseMode(): Setting Browse Mode: {0}", browse_mode);
                // Search modes delegate to PerformFieldBrowse; the other modes parse query_string
                // into a model object and usually use display_format as a template or script.
                switch (browse_mode)
                {
                    // Binds the search delegate to the current session, packs all settings plus
                    // the form titles, and creates the form even when list mode will return
                    // without showing it; PerformFieldBrowse's true or false becomes 1 or 0.
                    case BrowseMode.SearchVendors:
                        var search_vendors_dlgt = new SearchDelegate<Vendor>(_connection.Session.Search<Vendor>);
                        var vendor_params = new KfiBrowseParameters<Vendor>(query_string, fallback_query_string,
                            search_vendors_dlgt, search_result_type_selection, search_fallback_type_selection, fallback_selection, exisitng_selection, display_as_list, display_format, hidden_format, "Search Vendors", "Search Vendors", default_search_text);
                        var vendors_form = new SearchForm<Vendor>(_connection, vendor_params);

                        return PerformFieldBrowse(_connection.Session, vendor_params, ref values_out, ref hidden_values_out, vendors_form) ? 1 : 0;

                    // Same search pattern for jobs.
                    case BrowseMode.SearchJobs:
                        var search_jobs_dlgt = new SearchDelegate<Job>(_connection.Session.Search<Job>);
                        var jobs_params = new KfiBrowseParameters<Job>(query_string, fallback_query_string,
                            search_jobs_dlgt, search_result_type_selection, search_fallback_type_selection, fallback_selection, exisitng_selection, display_as_list, display_format, hidden_format, "Search Jobs", "Search Jobs", default_search_text);
                        var jobs_form = new SearchForm<Job>(_connection, jobs_params);

                        return PerformFieldBrowse(_connection.Session, jobs_params, ref values_out, ref hidden_values_out, jobs_form) ? 1 : 0;

                    // Same search pattern for contracts.
                    case BrowseMode.SearchContracts:
                        var search_contracts_dlgt = new SearchDelegate<Contract>(_connection.Session.Search<Contract>);
                        var contracts_params = new KfiBrowseParameters<Contract>(query_string, fallback_query_string,
                            search_contracts_dlgt, search_result_type_selection, search_fallback_type_selection, fallback_selection, exisitng_selection, display_as_list, display_format, hidden_format, "Search Contracts", "Search Contracts", default_search_text);
                        var contracts_form = new SearchForm<Contract>(_connection, contracts_params);

                        return PerformFieldBrowse(_connection.Session, contracts_params, ref values_out, ref hidden_values_out, contracts_form) ? 1 : 0;

                    // Same search pattern for users.
                    case BrowseMode.SearchUsers:
                        var search_users_dlgt = new SearchDelegate<User>(_connection.Session.Search<User>);
                        var users_params = new KfiBrowseParameters<User>(query_string, fallback_query_string,
                            search_users_dlgt, search_result_type_selection, search_fallback_type_selection, fallback_selection, exisitng_selection, display_as_list, display_format, hidden_format, "Search Users", "Search Users", default_search_text);
                        var users_form = new SearchForm<User>(_connection, users_params);

                        return PerformFieldBrowse(_connection.Session, users_params, ref values_out, ref hidden_values_out, users_form) ? 1 : 0;

                    // Same search pattern for purchase orders.
                    case BrowseMode.SearchPurchaseOrders:
                        var search_po_dlgt = new SearchDelegate<PurchaseOrder>(_connection.Session.Search<PurchaseOrder>);
                        var po_params = new KfiBrowseParameters<PurchaseOrder>(query_string, fallback_query_string,
                            search_po_dlgt, search_result_type_selection, search_fallback_type_selection, fallback_selection, exisitng_selection, display_as_list, display_format, hidden_format, "Search Purchase Orders", "Search Purchase Orders", default_search_text);
                        var po_form = new SearchForm<PurchaseOrder>(_connection, po_params);

                        return PerformFieldBrowse(_connection.Session, po_params, ref values_out, ref hidden_values_out, po_form) ? 1 : 0;

                    // Here display_format is script source run against a script object built from
                    // the query string; the resulting DateTime is written as two-digit day,
                    // two-digit month and four-digit year separated by slashes, and
                    // hidden_values_out is not touched.
                    case BrowseMode.CalculateVoucherDate:
                        var voucher_script_obj = BcPluginFunctions.CreateScriptObjectFromQueryString(_connection.Session, query_string);
                        var voucher_date = ScriptEngine.ExecuteScript<DateTime>(display_format, voucher_script_obj, typeof(ScriptObject), true);
                        values_out = new string[] { voucher_date.ToString("dd/MM/yyyy") };
                        return 1;

                    case BrowseMode.CalculateInvoiceAmount:
                        // GstRate is overwritten from the session configuration after parsing, so
                        // any rate in the query string is ignored.
                        var invOb = BcPluginFunctions.CreateObjectFromQueryString<InvoiceAmount>(query_string);
                        invOb.GstRate = _connection.Session.Config.GstRate;
                        var invRes = BcPluginFunctions.ReplacePlaceholders(invOb, display_format);
                        // The filled template must parse as a decimal; for example "110.5" becomes
                        // "110.50". A non-numeric result throws, which the general catch turns
                        // into -1.
                        values_out = new string[] { decimal.Parse(invRes).ToString("F2") };
                        return 1;

                    case BrowseMode.ValidateInvoiceAmount:
                        var invOb1 = BcPluginFunctions.CreateObjectFromQueryString<InvoiceAmount>(query_string);
                        // The amounts are compared with != so no tolerance is applied. Example:
                        // gross 110, GST 10 and net 100 balance and values_out is left unchanged,
                        // while net 99 sets the message and writes the "ERROR" marker.
                        if (invOb1.GrossAmount - invOb1.GstAmount != invOb1.NetAmount)
                        {
                            Connection.Settings.ValidationErrorMessage = "Invoice amounts do not balance";
                            values_out = new string[] { "ERROR" };
                            return 1;
                        }
                        else
                        {
                            return 1;
                        }

                    // Same balance check as above, but on imbalance values_out receives the
                    // current contents of tmp instead of the "ERROR" marker.
                    case BrowseMode.ValidateInvoiceAmountErrorMessage:
                        var invOb2 = BcPluginFunctions.CreateObjectFromQueryString<InvoiceAmount>(query_string);
                        if (invOb2.GrossAmount - invOb2.GstAmount != invOb2.NetAmount)
                        {
                            Connection.Settings.ValidationErrorMessage = "Invoice amounts do not balance";
                            values_out = new string[] { tmp };
                            return 1;
                        }
                        else
                        {
                            return 1;
                        }

                    case BrowseMode.ValidateInvoiceDate:
                    case BrowseMode.ValidateInvoiceDateErrorMessage:
                        // With a script configured, the script produces the date and reports any
                        // problem through the script object's ValidationError.
                        if (!string.IsNullOrEmpty(display_format))
                        {
                            var date_script_obj = BcPluginFunctions.CreateScriptObjectFromQueryString(_connection.Session, query_string);
                            var date_result = ScriptEngine.ExecuteScript<DateTime>(display_format, date_script_obj, typeof(ScriptObject), true);

                            // A non-empty ValidationError from the script becomes the shared
                            // validation message, but the computed date is still written to
                            // values_out.
                            if (!string.IsNullOrEmpty(date_script_obj.ValidationError))
                            {
                                Connection.Settings.ValidationErrorMessage = date_script_obj.ValidationError;
                            }
                            values_out = new string[] { date_result.ToString("dd/MM/yyyy") };
                        }
                        else
                        {
                            // Without a script, the object is parsed without the session, and the
                            // date must lie between the current period start and DateTime.Today;
                            // since Today is midnight, an InvoiceDate carrying a time later today
                            // is also rejected.
                            var date_script_obj = BcPluginFunctions.CreateObjectFromQueryString<ScriptObject>(query_string);
                            if (date_script_obj.InvoiceDate > DateTime.Today || date_script_obj.InvoiceDate < _connection.Session.Config.CurrentPeriodStartDate)
                            {
                                Connection.Settings.ValidationErrorMessage = Resources.DATE_InvalidFormat;
                                // The error-message variant writes the resource text itself into
                                // the field, and the plain variant writes "ERROR"; a date in range
                                // leaves values_out unchanged.
                                values_out = new string[] { browse_mode == BrowseMode.ValidateInvoiceDateErrorMessage ? Resources.DATE_InvalidFormat : "ERROR" };
                            }
                            return 1;
                        }
                        // Only the script branch reaches this break, which leads to the return 1
                        // after the switch.
                        break;

                    // Voucher-date validation: with a script it behaves like the invoice-date
                    // script branch; otherwise the session validates the date and supplies its
                    // message through tmp.
                    case BrowseMode.ValidateVoucherDate:
                        if (!string.IsNullOrEmpty(display_format))
                        {
                            var date_script_obj = BcPluginFunctions.CreateScriptObjectFromQueryString(_connection.Session, query_string);
                            var date_result = ScriptEngine.ExecuteScript<DateTime>(display_format, date_script_obj, typeof(ScriptObject), true);

                            if (!string.IsNullOrEmpty(date_script_obj.ValidationError))
                            {
                                Connection.Settings.ValidationErrorMessage = date_script_obj.ValidationError;
                            }
                            values_out = new string[] { date_result.ToString("dd/MM/yyyy") };
                        }
                        else
                        {
                            var date_script_obj = BcPluginFunctions.CreateScriptObjectFromQueryString(_connection.Session, query_string);
                            if (!_connection.Session.ValidateVoucherDate(date_script_obj.VoucherDate, ref tmp))
                            {
                                Connection.Settings.ValidationErrorMessage = tmp;
                                // On failure the plain variant writes the "ERROR" marker and
                                // leaves the message in the settings.
                                values_out = new string[] { "ERROR" };
                                return 1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        break;

                    // Same as ValidateVoucherDate, except that on failure the session's message
                    // itself is written into values_out.
                    case BrowseMode.ValidateVoucherDateErrorMessage:
                        if (!string.IsNullOrEmpty(display_format))
                        {
                            var date_script_obj = BcPluginFunctions.CreateScriptObjectFromQueryString(_connection.Session, query_string);
                            var date_result = ScriptEngine.ExecuteScript<DateTime>(display_format, date_script_obj, typeof(ScriptObject), true);
                            if (!string.IsNullOrEmpty(date_script_obj.ValidationError))
                            {
                                Connection.Settings.ValidationErrorMessage = date_script_obj.ValidationError;
                            }
                            values_out = new string[] { date_result.ToString("dd/MM/yyyy") };

                        }
                        else
                        {
                            var date_script_obj = BcPluginFunctions.CreateScriptObjectFromQueryString(_connection.Session, query_string);
                            if (!_connection.Session.ValidateVoucherDate(date_script_obj.VoucherDate, ref tmp))
                            {
                                Connection.Settings.ValidationErrorMessage = tmp;
                                values_out = new string[] { tmp };
                                return 1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        break;

                    // The session validates the parsed invoice number and returns its message
                    // through tmp; a valid number leaves values_out unchanged.
                    case BrowseMode.ValidateInvoiceNumber:
                        var validInv = BcPluginFunctions.CreateObjectFromQueryString<InvoiceNumberValidation>(query_string);
                        if (!_connection.Session.ValidateInvoiceNumber(validInv, ref tmp))
                        {
                            Connection.Settings.ValidationErrorMessage = tmp;
                            values_out = new string[] { "ERROR" };
                            return 1;
                        }
                        else
                        {
                            return 1;
                        }

                    // Error-message variant: on failure values_out carries the session's message
                    // instead of the marker.
                    case BrowseMode.ValidateInvoiceNumberErrorMessage:
                        var validInv2 = BcPluginFunctions.CreateObjectFromQueryString<InvoiceNumberValidation>(query_string);
                        if (!_connection.Session.ValidateInvoiceNumber(validInv2, ref tmp))
                        {
                            Connection.Settings.ValidationErrorMessage = tmp;
                            values_out = new string[] { tmp };
                            return 1;
                        }
                        else
                        {
                            return 1;
                        }

                    // Purchase-order validation with the same marker convention as the
                    // invoice-number check.
                    case BrowseMode.ValidatePurchaseOrder:
                        var validPurchaseOrder = BcPluginFunctions.CreateObjectFromQueryString<PurchaseOrderValidation>(query_string);
                        if (!_connection.Session.ValidatePurchaseOrder(validPurchaseOrder, ref tmp))
                        {
                            Connection.Settings.ValidationErrorMessage = tmp;
                            values_out = new string[] { "ERROR" };
                            return 1;
                        }
                        else
                        {
                            return 1;
                        }

                    // Error-message variant of the purchase-order check, writing the session's
                    // message into values_out.
                    case BrowseMode.ValidatePurchaseOrderErrorMessage:
                        var validPurchaseOrder2 = BcPluginFunctions.CreateObjectFromQueryString<PurchaseOrderValidation>(query_string);
                        if (!_connection.Session.ValidatePurchaseOrder(validPurchaseOrder2, ref tmp))
                        {
                            Connection.Settings.ValidationErrorMessage = tmp;
                            values_out = new string[] { tmp };
                            return 1;
                        }
                        else
                        {
                            return 1;
                        }

                    // Runs display_format as a script that returns a string and places the result
                    // in values_out unchanged.
                    case BrowseMode.RunScript:
                        var run_script_obj = BcPluginFunctions.CreateScriptObjectFromQueryString(_connection.Session, query_string);
                        var run_script_result = ScriptEngine.ExecuteScript<string>(display_format, run_script_obj, typeof(ScriptObject), true);
                        values_out = new string[] { run_script_result };
                        return 1;

                    case BrowseMode.GetDistributions:
                        // This mode always shows a modal form, so it is refused in service or
                        // validation mode; the exception is caught below and the call returns -1.
                        if (Connection.Settings.IsServiceMode() || Connection.Settings.IsValidationMode)
                        {
                            throw new Exception("Cannot display search form in routing or validation modes");
                        }
                        var distributions_obj = BcPluginFunctions.CreateObjectFromQueryString<DistributionsObject>(query_string);
                        // Starts as null so that missing or unparsable XML opens the form with no
                        // existing distributions.
                        Distributions distributions = null;
                        try
                        {
                            // Deserialization failures are swallowed on purpose, and the form is
                            // opened with null instead.
                            distributions = BcPluginFunctions.Deserialize<Distributions>(distributions_obj.DistributionsXml);
                        }
                        catch { }
                        using (DistributionsForm form = new DistributionsForm(_connection.Session, distributions_obj.NetAmount, distributions_obj.VendorCode, distributions))
                        {
                            // On OK the edited distributions are written back as XML into the
                            // object before both templates are filled, so the templates see the
                            // new XML; a cancel still returns 1 with the values unchanged.
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                distributions_obj.DistributionsXml = BcPluginFunctions.Serialize<Distributions>(form.Distributions);
                                values_out = new string[] { BcPluginFunctions.ReplacePlaceholders(distributions_obj, display_format) };
                                hidden_values_out = new string[] { BcPluginFunctions.ReplacePlaceholders(distributions_obj, hidden_format) };
                            }
                        }
                        return 1;

                    default:
                        // An unrecognised or empty browse mode is reported through the general
                        // catch as -1.
                        throw new Exception("BrowseField(): Invalid browse mode selected: " + browse_mode.ToString());
                }
                // Reached only by the date-validation cases whose script branch breaks out of the
                // switch.
                return 1;
            }
            catch (SessionException sex)
            {
                // This catch must stay ahead of the general one; it logs the error, disposes the
                // connection's session and returns 2 to tell the caller the session is gone.
                Connection.Logger.LogException(sex);
                Connection.Logger.LogErrorSevere("SessionException: Disposing current session");
                _connection.Session.Dispose();
                return 2;
            }
            catch (Exception ex)
            {
                // Every other failure, including parse errors and the mode guards above, is logged
                // and reported as -1.
                Connection.Logger.LogException(ex);
                return -1;
            }
        }


        /// <summary>
        /// Opens a picker listing the public properties of the model type that matches the browse
        /// mode, so the user can build a query term or format. It returns 1 with value_out set on
        /// OK, 0 when no picker applies or it is cancelled, and -1 after showing any error in a
        /// message box.
        /// </summary>
        public int EditCustomParameter(string parameter_id, ref UserConfigurableParameter[] field_parameters, ref string value_out)
        {
            try
            {
                var browse_mode = EnumUtil.GetFieldIdByLabel<BrowseMode>(
                    PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.BrowseMode)));

                Type queryType = null;

                string firstPlaceholder = "";
                string lastPlaceholder = "";
                // The current text of the parameter being edited is passed to the picker as its
                // starting value.
                string paramReal = PluginHelper.GetParameterValue(field_parameters, parameter_id);

                // Query-term parameters wrap each chosen property between "{" and "=<<F?>>}"; the
                // picker receives these two strings as its delimiters.
                if (parameter_id == EnumUtil.FieldId(KfiParam.PrimarySearchTerm) || parameter_id == EnumUtil.FieldId(KfiParam.FallbackSearchTerm))
                {
                    firstPlaceholder = "{";
                    lastPlaceholder = "=<<F?>>}";

                    // Maps the browse mode to the type whose properties the query string can set,
                    // matching the types BrowseField parses the query into.
                    switch (browse_mode)
                    {
                        case BrowseMode.SearchVendors:
                            queryType = typeof(Vendor);
                            break;

                        case BrowseMode.SearchJobs:
                            queryType = typeof(Job);
                            break;

                        case BrowseMode.SearchContracts:
                            queryType = typeof(Contract);
                            break;

                        case BrowseMode.SearchUsers:
                            queryType = typeof(User);
                            break;

                        case BrowseMode.SearchPurchaseOrders:
                            queryType = typeof(PurchaseOrder);
                            break;

                        case BrowseMode.CalculateVoucherDate:
                        case BrowseMode.ValidateVoucherDate:
                        case BrowseMode.ValidateVoucherDateErrorMessage:
                        case BrowseMode.ValidateInvoiceDate:
                        case BrowseMode.ValidateInvoiceDateErrorMessage:
                        case BrowseMode.RunScript:
                            queryType = typeof(ScriptObject);
                            break;

                        case BrowseMode.ValidateInvoiceNumber:
                            queryType = typeof(InvoiceNumberValidation);
                            break;

                        case BrowseMode.ValidateInvoiceNumberErrorMessage:
                            queryType = typeof(InvoiceNumberValidation);
                            break;

                        case BrowseMode.ValidatePurchaseOrder:
                            queryType = typeof(PurchaseOrderValidation);
                            break;

                        case BrowseMode.ValidatePurchaseOrderErrorMessage:
                            queryType = typeof(PurchaseOrderValidation);
                            break;

                        case BrowseMode.CalculateInvoiceAmount:
                        case BrowseMode.ValidateInvoiceAmount:
                        case BrowseMode.ValidateInvoiceAmountErrorMessage:
                            queryType = typeof(InvoiceAmount);
                            break;

						case BrowseMode.GetDistributions:
							queryType = typeof(DistributionsObject);
							break;

						// Modes not listed leave queryType null, so no picker opens.
						default:
                            break;
                    }
                }


                // Format parameters use plain braces as delimiters, matching the templates filled
                // by ReplacePlaceholders.
                if (parameter_id == EnumUtil.FieldId(KfiParam.DisplayValueFormat) || parameter_id == EnumUtil.FieldId(KfiParam.HiddenValueFormat))
                {
                    firstPlaceholder = "{";
                    lastPlaceholder = "}";
                    switch (browse_mode)
                    {
                        case BrowseMode.SearchVendors:
                            queryType = typeof(Vendor);
                            break;

                        case BrowseMode.SearchJobs:
                            queryType = typeof(Job);
                            break;

                        case BrowseMode.SearchContracts:
                            queryType = typeof(Contract);
                            break;

                        case BrowseMode.SearchUsers:
                            queryType = typeof(User);
                            break;

                        case BrowseMode.SearchPurchaseOrders:
                            queryType = typeof(PurchaseOrder);
                            break;

                        case BrowseMode.CalculateVoucherDate:
                        case BrowseMode.ValidateVoucherDate:
                        case BrowseMode.ValidateInvoiceDate:
                        case BrowseMode.RunScript:
                            queryType = typeof(ScriptObject);
                            // For script modes the format is script source, so the picker is given
                            // empty delimiters instead of braces.
                            firstPlaceholder = "";
                            lastPlaceholder = "";
                            break;

                        case BrowseMode.CalculateInvoiceAmount:
                        case BrowseMode.ValidateInvoiceAmount:
                            queryType = typeof(InvoiceAmount);
                            break;

						case BrowseMode.GetDistributions:
							queryType = typeof(DistributionsObject);
							break;

						// Modes not listed here, including the error-message validation modes and
						// the invoice-number and purchase-order validations, get no picker for
						// their format parameters.
						default:
							break;
                    }
                }

                // Also null when parameter_id is any parameter other than the two query terms and
                // the two formats, which returns 0.
                if (queryType != null)
                {
                    Connection.Logger.LogInfoNormal("Getting list of available properties to display: {0}", queryType.Name);
                    // Public properties are found by reflection, and only their names are offered
                    // to the picker.
                    var propInfo = queryType.GetProperties().ToList();
                    var display_list = propInfo.Select(x => x.Name).ToList();

                    // Open a custom form where the user can choose the items to add to the query format

                    using (ChoosePropertyItemsForm form = new ChoosePropertyItemsForm(firstPlaceholder, lastPlaceholder, display_list, paramReal))
                    {
                        // The form title names the model type so the user can see which object's
                        // properties are listed.
                        form.FormName = $"{queryType.Name} Placeholders";
                        if (form.ShowDialog() == DialogResult.OK)
                        {
                            // The picker's assembled string replaces the parameter value only on
                            // OK; a cancel falls through to return 0.
                            value_out = form.ReturnString;
                            return 1;
                        }
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                Connection.Logger.LogException(ex);
                // Unlike BrowseField, errors here are also shown to the user before -1 is
                // returned.
                MessageBox.Show(ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Returns the array built in the constructor directly, not a copy.
        /// </summary>
        public UserConfigurableParameter[] FieldBrowseParameters
        {
            get { return this._kfiParams; }
        }

        /// <summary>
        /// Returns 1 when a hidden format is configured; it checks the raw stored text, before any
        /// placeholder replacement.
        /// </summary>
        public int FieldReturnsHiddenData(ref UserConfigurableParameter[] field_parameters)
        {
            return !string.IsNullOrEmpty(
                 PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.HiddenValueFormat))) ? 1 : 0;
        }

        /// <summary>
        /// Service mode reports 0, matching BrowseField forcing list output there so that no modal
        /// form is shown.
        /// </summary>
        public int FieldUsesOwnDialog(ref UserConfigurableParameter[] field_parameters)
        {
            if (Connection.Settings.IsServiceMode())
            {
                return 0;
            }

            // Returns 1 unless the stored display-as-list value equals the Checked label exactly,
            // which matches the case where PerformFieldBrowse may show its own search form.
            return PluginHelper.GetParameterValue(field_parameters, EnumUtil.FieldId(KfiParam.DisplayAsList))
                 != EnumUtil.FieldLabel(CheckboxOption.Checked) ? 1 : 0;
        }
        #endregion
    }
}
