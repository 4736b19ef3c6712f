/*
 * Defines a keyword-picking field action with four settings: category, case definition number,
 * category field and display-as-list. When the settings form raises a browse event,
 * OnBrowseSetting opens pickers that fill those settings. At field time, BrowseKeywordsAction
 * resolves the category (or the case definition) and the chosen field, reads that field's keyword
 * names, and either puts them all in the value list or lets the user pick one. SettingDefinitions
 * must run first, because it registers the settings and attaches the browse handler. Each call
 * re-reads the settings into a BrowseKeywordsSettings record, and a non-empty Category always wins
 * over a case definition number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Therefore.Common;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Therefore.Client.Actions
{
    /// <summary>
    /// Field action that offers the keywords of one category field, with both GetFieldValues and
    /// ShowBrowseDialog routed through BrowseKeywordsAction.
    /// </summary>
    internal class BrowseKeywords : IKfiBrowse
    {
        private const string CATEGORY_PARAM_ID = "Category";
        /// <summary>
        /// Settings key under which the case definition number is stored and looked up by
        /// LoadBrowseKeywordsSettings and OnBrowseSetting; changing the string changes that key for
        /// both.
        /// </summary>
        private const string CASE_DEFINITION_NO_PARAM_ID = "CaseDefintionNo";
        private const string CATEGORY_FIELD_PARAM_ID = "CategoryField";
        private const string DISPLAY_AS_LIST_PARAM_ID = "DisplayAsList";
        /// <summary>
        /// Used to create a fresh client on every action and browse call; no client is kept between
        /// calls.
        /// </summary>
        private readonly Connector _connector;

        public BrowseKeywords(Connector connector)
        {
            _connector = connector;
        }

        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // The three browse settings are filled through OnBrowseSetting, which switches on
            // these same ids.
            kfi_field_settings.AddBrowseSetting(CATEGORY_PARAM_ID, CATEGORY_PARAM_ID, "Select the category of the field to retrieve keywords from");
            kfi_field_settings.AddBrowseSetting(CASE_DEFINITION_NO_PARAM_ID, "Case Definition No", "Select the case definition of the field to retrieve keywords from");
            kfi_field_settings.AddBrowseSetting(CATEGORY_FIELD_PARAM_ID, "Category Field", "Select the category field (column name) to retrieve keywords from");
            kfi_field_settings.AddCheckBoxSetting(DISPLAY_AS_LIST_PARAM_ID, "Display As List", "Check this option to display keywords in a drop down list, or leave unchecked to display in search form (default)");

            // Attaches the handler each time this runs, so calling it twice on the same settings
            // object attaches it twice.
            kfi_field_settings.SettingBrowsing += OnBrowseSetting;

            return true;
        }

        private BrowseKeywordsSettings LoadBrowseKeywordsSettings(ISettings action_settings)
        {
            // A case definition number that is empty, not numeric or out of int range becomes
            // null; for example "12" gives 12 and "abc" gives null.
            var settings = new BrowseKeywordsSettings
            {
                Category = action_settings[CATEGORY_PARAM_ID].Value,
                CaseDefintionNo = int.TryParse(action_settings[CASE_DEFINITION_NO_PARAM_ID].Value, out var caseDefinitionNo) ? caseDefinitionNo : null,
                CategoryField = action_settings[CATEGORY_FIELD_PARAM_ID].Value,
                DisplayAsList = action_settings[DISPLAY_AS_LIST_PARAM_ID].Checked
            };
            return settings;
        }


        public ActionResult FieldReturnsHiddenData(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            out bool returns_hidden_data)
        {
            // Always reports no hidden data, and BrowseKeywordsAction never writes hidden_values.
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetFieldValues(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            return BrowseKeywordsAction(context, connection_settings, kfi_field_settings, display_values, hidden_values);
        }

        public ActionResult GetKfiFieldType(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            out KfiFieldTypes field_type)
        {
            var settings = LoadBrowseKeywordsSettings(kfi_field_settings);
            // A checked DisplayAsList gives a drop-down list; otherwise the field is plain text
            // and values come from the chooser form.
            field_type = settings.DisplayAsList ? KfiFieldTypes.DropDownList : KfiFieldTypes.Text;
            return ActionResult.Success;
        }

        public ActionResult ShowBrowseDialog(IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            return BrowseKeywordsAction(context, connection_settings, kfi_field_settings, display_values, hidden_values);
        }

        private ActionResult BrowseKeywordsAction(
            IContext context,
            ISettings connection_settings,
            ISettings kfi_field_settings,
            List<string> display_values,
            List<string> hidden_values)
        {
            try
            {
                var settings = LoadBrowseKeywordsSettings(kfi_field_settings);

                // If client creation fails, this returns Error without logging anything here.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    return ActionResult.Error;
                }

                ICategoryClient category = null;
                // Category takes precedence; the case definition number is only used when Category
                // is empty.
                if (!string.IsNullOrEmpty(settings.Category))
                {
                    var categoryName = settings.Category;
                    // The stored value may be the name-and-reference string built by
                    // ObjectReferenceUtil.Create in OnBrowseSetting; only the name part is passed
                    // to GetCategory and the reference is discarded.
                    if (ObjectReferenceUtil.IsReference(categoryName))
                    {
                        ObjectReferenceUtil.Split(settings.Category, out categoryName, out _);
                    }

                    var getCategoryResult = client.GetCategory(categoryName);
                    if (!getCategoryResult.Success)
                    {
                        context.LogUserErrorMessage(getCategoryResult.ErrorMessage);
                        return ActionResult.Error;
                    }
                    category = getCategoryResult.Value;
                }
                else if (settings.CaseDefintionNo.HasValue)
                {
                    var getCaseDefinitionResult = client.GetCaseDefinition(settings.CaseDefintionNo.Value);
                    if (!getCaseDefinitionResult.Success)
                    {
                        context.LogUserErrorMessage(getCaseDefinitionResult.ErrorMessage);
                        return ActionResult.Error;
                    }
                    // The case definition result is used through the same ICategoryClient
                    // interface as a category, so the field lookup below works for both.
                    category = getCaseDefinitionResult.Value;
                }
                else
                {
                    context.Logger.LogWarning("Category or Case Definition No is required");
                    context.LogUserErrorMessage("Category or Case Definition No is required");
                    return ActionResult.Error;
                }

                // Without a category field there is nothing to read keywords from, so control
                // falls through to the error below.
                if (!string.IsNullOrEmpty(settings.CategoryField))
                {
                    var categoryField = CategoryFieldRef.Parse(settings.CategoryField);
                    // A stored field number is preferred; the column name is used only when the
                    // parsed reference has no number.
                    var field = categoryField.FieldNumber.HasValue ? category.GetFieldByFieldNumber(categoryField.FieldNumber.Value) : category.GetFieldByColumnName(categoryField.ColumnName);

                    // Only keyword names are kept; they serve both as the choices shown and as the
                    // value written back.
                    var keywords = field.GetKeywords()
                        .Select(i => i.Name)
                        .ToArray();

                    // List mode replaces any current values with every keyword and returns Success
                    // without showing a form.
                    if (settings.DisplayAsList)
                    {
                        context.Logger.LogInformation("Displaying keywords as list");
                        // Show all keywords
                        display_values.Clear();
                        display_values.AddRange(keywords);
                        return ActionResult.Success;
                    }

                    // Default keyword if existing
                    string selectedKeyword = null;
                    // The existing first value is preselected only if it is still a keyword; for
                    // example, a current "Red" with keywords Red and Blue preselects "Red", while
                    // "Green" preselects nothing.
                    if (display_values.Any()) { 
                        selectedKeyword = keywords.Contains(display_values[0]) ? display_values[0] : null;
                    }


                    // If the form succeeds, the display values are replaced by the single chosen
                    // keyword; any other form result leaves them unchanged and returns Cancelled.
                    if (context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm("Select a keyword", "Select a keyword", keywords, selectedKeyword, out var selectedValue, null, context.OwnerWindowHandle) == ActionResult.Success)
                    {
                        display_values.Clear();
                        display_values.Add(selectedValue);
                        return ActionResult.Success;
                    }

                    return ActionResult.Cancelled;
                }

                context.Logger.LogWarning("Category field name is required");
                context.LogUserErrorMessage("Category field name is required");
                return ActionResult.Error;
            }
            catch (Exception ex)
            {
                // Any exception from settings parsing, the client or the form is logged in full,
                // shown to the user by message only, and reported as Error.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message);
                return ActionResult.Error;
            }
        }

        /// <summary>
        /// Fills the browse setting named by e.CurrentSetting.Id and sets e.NewValue on success.
        /// Every failure path and every unhandled id ends with e.Cancel set, except when client
        /// creation fails.
        /// </summary>
        private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                e.Context.Logger.LogInformation("Browsing parameter '" + e.CurrentSetting.Id + "'");
                // This early return leaves e.Cancel untouched, unlike the other failure paths.
                if (!_connector.CreateClient(e.Context, e.ConnectionSettings, out var client))
                {
                    return;
                }

                // Reads the values currently entered in the form, so the category field picker
                // uses whatever Category or case definition number is set at that moment.
                var actionSettings = LoadBrowseKeywordsSettings(e.ActionSettings);

                switch (e.CurrentSetting.Id)
                {
                    case CATEGORY_PARAM_ID:
                        {
                            var selectCategoryResult = client.SelectCategory();
                            if (!selectCategoryResult.Success)
                            {
                                // A user cancel is not reported as an error, but the browse is
                                // still cancelled.
                                if (!selectCategoryResult.Cancelled)
                                {
                                    e.Context.LogUserErrorMessage(selectCategoryResult.ErrorMessage);
                                }

                                e.Cancel = true;
                                return;
                            }

                            var (categoryName, categoryRef) = selectCategoryResult.Value;
                            // Stores the name together with its reference; BrowseKeywordsAction
                            // later splits this string to recover the name.
                            var selectionString = ObjectReferenceUtil.Create(categoryName, categoryRef);
                            e.NewValue = selectionString;

                            e.Context.Logger.LogInformation("Item returned = " + selectionString);
                        }

                        return;
                    case CASE_DEFINITION_NO_PARAM_ID:
                        {
                            var selectCaseDefinitionResult = client.SelectCaseDefinition();
                            if (!selectCaseDefinitionResult.Success)
                            {
                                if (!selectCaseDefinitionResult.Cancelled)
                                {
                                    e.Context.LogUserErrorMessage(selectCaseDefinitionResult.ErrorMessage);
                                }

                                e.Cancel = true;
                                return;
                            }

                            var selectionString = selectCaseDefinitionResult.Value;
                            // Stored as a string so LoadBrowseKeywordsSettings can read it back
                            // with int.TryParse.
                            e.NewValue = selectionString.ToString();

                            e.Context.Logger.LogInformation($"Item returned = {selectionString}");
                        }
                        return;
                    case CATEGORY_FIELD_PARAM_ID:

                        {
                            ICategoryClient category = null;
                            if (!string.IsNullOrEmpty(actionSettings.Category))
                            {
                                var categoryName = actionSettings.Category;
                                if (ObjectReferenceUtil.IsReference(categoryName))
                                {
                                    ObjectReferenceUtil.Split(actionSettings.Category, out categoryName, out _);
                                }

                                var getCategoryResult = client.GetCategory(categoryName);
                                if (!getCategoryResult.Success)
                                {
                                    e.Context.LogUserErrorMessage(getCategoryResult.ErrorMessage);
                                    e.Cancel = true;
                                    return;
                                }
                                category = getCategoryResult.Value;
                            }
                            else if (actionSettings.CaseDefintionNo.HasValue)
                            {
                                var getCaseDefinitionResult = client.GetCaseDefinition(actionSettings.CaseDefintionNo.Value);
                                if (!getCaseDefinitionResult.Success)
                                {
                                    e.Context.LogUserErrorMessage(getCaseDefinitionResult.ErrorMessage);
                                    e.Cancel = true;
                                    return;
                                }
                                category = getCaseDefinitionResult.Value;
                            }
                            else
                            {
                                // No early return here; category stays null, the list is skipped,
                                // and control reaches the cancel at the end.
                                e.Context.Logger.LogWarning("Category or Case Definition No is required");
                                e.Context.LogUserErrorMessage("Category or Case Definition No is required");
                            }

                            if (category != null)
                            {
                                // Show only dropdown/list fields
                                var fields = category.GetFields()
                                    .Where(f => f.FieldType == CategoryFieldTypes.DropDownList
                                                || f.FieldType == CategoryFieldTypes.MultipleSelectionList)
                                    .OrderBy(f => f.Caption)
                                    .ToList();

                                var fieldNames = fields.ConvertAll((CategoryField field) => field.Caption).ToArray();

                                var selectedItems = new List<int>();
                                IEnumerable<int> selection = null;
                                // A current value is preselected by finding its position in the
                                // sorted list; if that field is no longer offered, nothing is
                                // preselected.
                                if (!string.IsNullOrEmpty(e.CurrentSetting.Value))
                                {
                                    // Existing field selection
                                    var categoryFieldRef = CategoryFieldRef.Parse(e.CurrentSetting.Value);
                                    int index = fields.FindIndex(categoryFieldRef.MatchesField);
                                    if (index > -1)
                                    {
                                        selectedItems.Add(index);
                                    }
                                }

                                // Single selection, so the first selected index identifies the
                                // chosen field.
                                if (e.Context.GetService<PriraTor.Connectors.Sdk.UI.IFormTools>().ShowChooseFromListForm("Choose Category field", "Category field", fieldNames, selectedItems, multi_select: false, out selection, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
                                {
                                    var field = fields[selection.First()];
                                    // Stores a CategoryFieldRef string, which BrowseKeywordsAction
                                    // turns back into a field number or column name with
                                    // CategoryFieldRef.Parse.
                                    var categoryRef = CategoryFieldRef.FromField(field);
                                    e.NewValue = categoryRef.ToString();

                                    e.Context.Logger.LogInformation("Item returned = {NewValue}", e.NewValue);
                                    return;
                                }
                            }
                        }
                        // Reached when the category is null or the form was not confirmed; it
                        // leads to the cancel below.
                        break;
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
            }


            // Also reached for setting ids the switch does not handle, such as the checkbox
            // setting, and after any caught exception.
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Init-only snapshot of the action settings; the default! initialisers leave CaseDefintionNo
    /// null and DisplayAsList false unless set.
    /// </summary>
    internal record BrowseKeywordsSettings
    {
        public string Category { get; init; } = default!;
        public int? CaseDefintionNo { get; init; } = default!;
        public string CategoryField { get; init; } = default!;
        public bool DisplayAsList { get; init; } = default!;
    }
}
