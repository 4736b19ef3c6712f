/*
 * Lets the user pick one or more document indexes by searching views through the client.
 * ShowDialog stores the caller's inputs and shows the form modally, and the Shown handler then
 * runs SetupForm, which reads them to fill the view combo, choose a default view and build the
 * search panels. Each search panel covers one view. ExecuteSearch turns every panel's criteria
 * into one SearchQuery and passes the results to the results control, from which double-click,
 * Space or Enter copy entries into the choices list. OK turns either that list or the single
 * selected result into document index strings in SelectedIndexes. Criteria for each view are kept
 * in _savedSearches, so they survive view switches and later openings of the same form instance.
 */
using PriraTor.Connectors.Sdk.Client;

using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Connectors.VelviNix.Ecm.UI.Models;
using System.ComponentModel;

using PriraTor.Connectors.VelviNix.Ecm.UI.Controls;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;
internal partial class SearchIndexes_Form : BaseForm
{
    /// <summary>
    /// Used to resolve services such as the window manager and form tools, and to replace
    /// placeholders in search values.
    /// </summary>
    private readonly IContext _context;

    /// <summary>
    /// Document index strings set by ShowDialog. SetupForm splits each one into a description and
    /// an id, but only when AllowMultiSelect is set.
    /// </summary>
    private string[] _preselectedIndexes;

    /// <summary>
    /// May be null. When it lists views, it limits which views appear and supplies the per-view
    /// settings; without it every settings lookup returns null.
    /// </summary>
    private SearchFormProfile _searchFormProfile;

    /// <summary>
    /// Reset to null at the start of every ShowDialog and filled by UpdateSelectedIndexes. It stays
    /// null if building the strings throws.
    /// </summary>
    internal string[] SelectedIndexes { get; private set; }

    /// <summary>
    /// This array is also the combo's DataSource, so a combo SelectedIndex is a valid index into
    /// it. GetCurrentView depends on that alignment.
    /// </summary>
    private ViewLevelInfo[] _availableViews;

    /// <summary>
    /// Passed to every search panel created by AddViewToSearchList.
    /// </summary>
    private bool _lockFields;

   

    /// <summary>
    /// Read during setup to preselect a view. After an OK it is overwritten with the current view,
    /// so the next opening of this instance starts on that view.
    /// </summary>
    internal string DefaultViewName { get; set; }

    /// <summary>
    /// Also passed to GetViews, and it disables both the view combo and the button that adds a view
    /// to the search list.
    /// </summary>
    internal bool DisableViewCombo { get; set; }

    /// <summary>
    /// Sets the Add button state only at setup. Later view switches, panel additions and panel
    /// closes re-enable or disable the button from the view settings instead.
    /// </summary>
    internal bool DisableAddNewIndex { get; set; }

    /// <summary>
    /// Shows the choices list. On OK the whole list is returned; without it, only the single
    /// selected search result is returned.
    /// </summary>
    internal bool AllowMultiSelect { get; set; }

    /// <summary>
    /// True while SetupForm runs. Binding the combo and setting its index raise
    /// SelectedIndexChanged, and this flag stops that handler from saving and rebuilding panels in
    /// the middle of setup.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Keyed by the view name of the first (primary) panel and compared case-insensitively.
    /// Criteria for extra views are stored inside that entry as AdditionalViews.
    /// </summary>
    private Dictionary<string, SavedIndexSearch> _savedSearches;

    /// <summary>
    /// The getter returns a new list each time. The setter clears the dictionary first, so
    /// assigning null leaves it empty.
    /// </summary>
    public List<SavedIndexSearch> SavedSearches
    {
        get => _savedSearches.Values.ToList();
        set
        {
            _savedSearches.Clear();
            if (value != null)
            {
                foreach (var search in value)
                {
                    // When names repeat in any letter case, the later entry replaces the earlier
                    // one.
                    _savedSearches[search.ViewName] = search;
                }
            }
        }
    }


    
    /// <summary>
    /// The dictionary is created after InitializeComponent, so SavedSearches can only be assigned
    /// once the constructor has finished.
    /// </summary>
    internal SearchIndexes_Form(IEcmClient client, IContext context)
        : base(context.Logger, client)
    {
        _context = context;

        InitializeComponent();

        // After this removal, the OfType<SearchPanelControl> queries only find panels added by
        // AddViewToSearchList. This designer instance is still initialised in SetupForm.
        SearchList_TableLayoutPanel.Controls.Remove(SearchPanel_Control); // keep the Search control as a template only

        _savedSearches = new Dictionary<string, SavedIndexSearch>(StringComparer.OrdinalIgnoreCase);

    }

    /// <summary>
    /// Stores the inputs that the Shown handler reads, then blocks in the window manager's modal
    /// display. On OK it records the current view and saves its criteria; any exception is logged
    /// and returns Abort.
    /// </summary>
    internal DialogResult ShowDialog(string[] preselected_indexes, SearchFormProfile search_form_profile, bool lock_fields, IntPtr owner_handle,
        ISetting position_setting = null)
    {
        try
        {
            SelectedIndexes = null;

            _preselectedIndexes = preselected_indexes;

            _searchFormProfile = search_form_profile;

            _lockFields = lock_fields;

            // The Shown event, and with it SetupForm, fires inside this call, so the fields
            // assigned above must be set before it.
            var dialog_result = _context.GetService<IWindowManager>().ShowDialog(this, position_setting, owner_handle);

            // An empty combo text means no view was selected. GetCurrentView would then index the
            // array with -1.
            if (dialog_result == DialogResult.OK && View_ComboBox.Text != "")
            {
                var view_levels_info = GetCurrentView();
                DefaultViewName = view_levels_info.ViewName;
                // Criteria are saved here only on OK. A view switch also saves them, though, so
                // criteria for views left earlier stay stored even if the dialog is later
                // cancelled.
                SaveCurrentViewSearchCriteria();
            }

            return dialog_result;
        }
        catch (Exception ex)
        {
            _logger.LogWarning($"ShowDialog Exception: {ex.Message}");
            return DialogResult.Abort;
        }
    }

    /// <summary>
    /// The first panel is the primary view and becomes the dictionary key; each later panel goes
    /// into AdditionalViews in panel order. This does nothing when there are no panels, and it
    /// replaces any earlier entry for the same view.
    /// </summary>
    private void SaveCurrentViewSearchCriteria()
    {
        var search_panel_control = SearchList_TableLayoutPanel.Controls.OfType<SearchPanelControl>().FirstOrDefault();
        if (search_panel_control is not null)
        {
            var new_search = new SavedIndexSearch
            {
                ViewName = search_panel_control.ViewInfo.ViewName,
                Rows = search_panel_control.GetSearchRowCriteriaToSave(),
            };

            var other_searches = SearchList_TableLayoutPanel.Controls.OfType<SearchPanelControl>().Skip(1).ToArray();
            if (other_searches.Any())
            {
                // AdditionalViews stays null when there is only one panel, and PopulateSearchRows
                // checks for that null.
                new_search.AdditionalViews = [];
                foreach (var other_search in other_searches)
                {
                    new_search.AdditionalViews.Add(new SavedViewSearch
                    {
                        ViewName = other_search.ViewInfo.ViewName,
                        Rows = other_search.GetSearchRowCriteriaToSave(),
                    });
                }
            }
                                       
            _savedSearches[new_search.ViewName] = new_search;
        }
    }

    /// <summary>
    /// The order matters: views are loaded, then the default view is chosen, then panels are built
    /// for that view. The button and list settings come afterwards, so they overwrite anything
    /// changed while the rows were built.
    /// </summary>
    private void SetupForm()
    {
        _isLoading = true;

        try
        {
            // This designer panel is initialised even though it was removed from the layout.
            SearchPanel_Control.Initialise(_client, _context);
            SearchResults_Control.Initialise(_logger, _client);

            // Repaints the form before the blocking client calls that follow.
            Refresh();

            PopulateViewNamesComboBox();
            SetViewNameComboBoxDefault();
            PopulateSearchRows();

            View_ComboBox.Enabled = !DisableViewCombo;
            AddViewSearch_Button.Enabled = !DisableViewCombo;
            // Runs after PopulateSearchRows has called UpdateAddIndexButton, so DisableAddNewIndex
            // wins at startup.
            Add_Button.Enabled = !DisableAddNewIndex;

            UserChoices_ListView.FullRowSelect = true;
            UserChoices_GroupBox.Visible = AllowMultiSelect;
            if (AllowMultiSelect)
            {
                UserChoices_ListView.Items.Clear();
                UserChoices_ListView.Columns.Clear();
                UserChoices_ListView.Columns.Add("Description");
                // A width of -2 sizes the column to its header. ResizeListViewColumns repeats this
                // after items are added.
                UserChoices_ListView.Columns[0].Width = -2;
                UserChoices_ListView.Columns.Add("Url");
                UserChoices_ListView.Columns[1].Width = -2;

                // Runs only when the array is non-null and has at least one entry. These entries
                // are not checked for duplicates, but later additions are compared against their
                // tags.
                if (_preselectedIndexes is { Length: > 0 })
                {
                    _logger.LogInformation("Adding preselected view levels");

                    foreach (var pre_selected_item in _preselectedIndexes)
                    {
                        var index_info = new IndexInfo
                        {
                            Description = Utilities.GetDescriptionFromDocumentIndexString(pre_selected_item),
                            Url = Utilities.GetIdFromDocumentIndexString(pre_selected_item),
                        };

                        var list_view_item = new ListViewItem([index_info.Description, index_info.Url]);
                        list_view_item.Tag = index_info;
                        UserChoices_ListView.Items.Add(list_view_item);
                    }
                    AlternateListViewBackgroundColour(UserChoices_ListView);
                    ResizeListViewColumns(UserChoices_ListView);
                }

            }
        }
        catch (Exception ex)
        {
            // Setup stops at the first exception. _isLoading is still cleared below because it
            // sits outside the try block.
            _logger.LogWarning(ex, ex.ToString());
        }

        _isLoading = false;
    }

    /// <summary>
    /// HeaderSize fits each column to its header text and to its widest item.
    /// </summary>
    private static void ResizeListViewColumns(ListView list_view)
    {
        foreach (ColumnHeader column in list_view.Columns)
        {
            column.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
        }
    }

    /// <summary>
    /// Recolours every row after a change. Even indexes get White and odd indexes get Azure, so row
    /// 0 is White and row 1 is Azure.
    /// </summary>
    private static void AlternateListViewBackgroundColour(ListView list_view)
    {
        foreach (ListViewItem item in list_view.Items)
        {
            item.BackColor = item.Index % 2 == 0 ? Color.White : Color.Azure;
        }
    }

       
    /// <summary>
    /// Loads the views from the client, sorts them by DisplayName, and binds them to the combo with
    /// nothing selected, so SetViewNameComboBoxDefault makes the choice.
    /// </summary>
    private void PopulateViewNamesComboBox()
    {
        try
        {
            _logger.LogInformation("Getting view names");

            _availableViews = _client.GetViews(DisableViewCombo).Value.OrderBy(x => x.DisplayName).ToArray();

            // Check if the search_form_profile contains any given name for the views
            if (_searchFormProfile is { Views.Length: > 0 })
            {
                _logger.LogInformation("Filtering view names");

                // Views whose names are not in the profile are dropped, matching
                // case-insensitively. Profile names with no matching view are simply ignored.
                var select_view_names = Array.ConvertAll(_searchFormProfile.Views, (view) => view.Name);

                _availableViews =
                _availableViews
                    .Where(view => select_view_names.Any(n => string.Equals(n, view.ViewName, StringComparison.CurrentCultureIgnoreCase)))
                    .OrderBy(x => x.DisplayName)
                    .ToArray();
                _logger.LogInformation("View count after filter = " + _availableViews?.Length.ToString());
            }

            View_ComboBox.DisplayMember = "DisplayName";
            View_ComboBox.DataSource = _availableViews;
            // Without this the binding would auto-select the first item, which would hide the fact
            // that no default has been applied yet.
            View_ComboBox.SelectedIndex = -1;
            View_ComboBox.DropDownWidth = CalculateMaxDropDownWidth(View_ComboBox);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    // Set the width of the ComboBox's dropdown so each row shows the entire text of each item
    private int CalculateMaxDropDownWidth(ComboBox my_combo)
    {
        // Returns the widest item text in pixels, measured with the combo's font. An empty list
        // gives 0.
        var max_width = 0;

        foreach (var item in my_combo.Items)
        {
            var width = TextRenderer.MeasureText(item.ToString(), my_combo.Font).Width;
            if (width > max_width)
            {
                max_width = width;
            }
        }
        return max_width;
    }

    /// <summary>
    /// The loop has no break, so if several views match the default name, the last one is selected.
    /// If nothing matches and there are items, the first view is used; an empty list stays at -1.
    /// </summary>
    private void SetViewNameComboBoxDefault()
    {
        if (!string.IsNullOrEmpty(DefaultViewName))
        {
            foreach (ViewLevelInfo item in View_ComboBox.Items)
            {
                if (string.Compare(item.ViewName, DefaultViewName, true) == 0)
                {
                    _logger.LogInformation("Setting " + View_ComboBox.Name + " value = " + DefaultViewName);
                    View_ComboBox.SelectedItem = item;
                }
            }
        }

        if (View_ComboBox.SelectedIndex == -1 && View_ComboBox.Items.Count > 0)
        {
            _logger.LogInformation("Setting " + View_ComboBox.Name + " index = " + 0.ToString());
            View_ComboBox.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Builds one SearchQuery with one IndexSearchQuery per panel, in panel order. Each criterion
    /// becomes a condition or a nested group. Failures from the client are shown in a message box,
    /// while exceptions are only logged.
    /// </summary>
    private void ExecuteSearch()
    {
        try
        {
            var query = new SearchQuery();

            var search_panel_controls = SearchList_TableLayoutPanel.Controls.OfType<SearchPanelControl>().ToArray();

            // Results expand unless the first panel's view has a setting that says otherwise.
            var auto_expand_results = true;

            if (search_panel_controls.Length > 0)
            {
                var view_name = search_panel_controls[0].ViewInfo.ViewName;
                if (ViewSearchSettingsExist(view_name))
                {
                    auto_expand_results = GetViewSearchSettingsByName(view_name).AutoExpandResults;
                }

                foreach (var search_row in search_panel_controls)
                {
                    var index_query = new IndexSearchQuery();
                    index_query.IndexName = search_row.ViewInfo.ViewName;
                    query.Conditions.Add(index_query);

                    foreach (var search_item in search_row.GetSearchRowCriteria().ToArray())
                    {
                        var comparison_operator = search_item.SearchSettings.ComparisonType;
                        // Default resolves by field type. A text field uses Contains and any other
                        // type uses Equals; for example, a date field would use Equals.
                        if (search_item.SearchSettings.ComparisonType == FieldComparisonTypes.Default)
                        {
                            comparison_operator = search_item.FieldInfo.FieldType == FieldTypes.FieldText ? FieldComparisonTypes.Contains : FieldComparisonTypes.Equals;
                        }

                        // replace any possible metadata tags with literal values
                        string search_value1 = _context.ReplacePlaceholders(search_item.SearchValue1);
                        string search_value2 = _context.ReplacePlaceholders(search_item.SearchValue2);
                        string search_value3 = _context.ReplacePlaceholders(search_item.SearchValue3);

                        // The field's own QueryName always comes first, followed by any additional
                        // query fields. A null list of additional fields leaves just the one name.
                        var query_field_names =
                            new[] { search_item.FieldInfo.QueryName }.Concat(search_item.SearchSettings.AdditionalQueryFields ?? Enumerable.Empty<string>())
                                .ToArray();


                        // Input types other than these two add no condition for the criterion.
                        switch (search_item.SearchSettings.InputType)
                        {
                            case FieldInputTypes.TextBox:
                                // A single field gives one condition carrying the first two
                                // values.
                                if (query_field_names.Length == 1)
                                {
                                    _logger.LogDebug($"Adding query field: {search_item.FieldInfo.Caption} (textbox)");
                                    index_query.Conditions.Add(new SearchCondition
                                    {
                                        FieldName = search_item.FieldInfo.QueryName,
                                        ViewLevel = search_item.FieldInfo.ViewLevel,
                                        FieldType = search_item.FieldInfo.FieldType,
                                        ComparisonOperator = comparison_operator,
                                        Values = new string[] { search_value1, search_value2 },
                                    });
                                }
                                else
                                {
                                    _logger.LogDebug($"Adding query field(s): {string.Join(",", query_field_names)} (textbox with additional fields)");
                                    // With several field names the same value is tried on each one
                                    // under Or. For example, fields "name" and "alias" give (name
                                    // op v) OR (alias op v).
                                    var wrapper = new SearchConditions();
                                    wrapper.LogicalOperator = LogicalOperators.Or;
                                    index_query.Conditions.Add(wrapper);

                                    foreach (var additional_query_field in query_field_names)
                                    {
                                        wrapper.Conditions.Add(new SearchCondition
                                        {
                                            FieldName = additional_query_field,
                                            ViewLevel = search_item.FieldInfo.ViewLevel,
                                            FieldType = search_item.FieldInfo.FieldType,
                                            ComparisonOperator = comparison_operator,
                                            Values = new string[] { search_value1, search_value2 },
                                        });
                                    }
                                }
                                break;

                            // Each of the three values must match at least one field. With fields
                            // A and B and values x, y, z, the query is (A~x OR B~x) AND (A~y OR
                            // B~y) AND (A~z OR B~z).
                            case FieldInputTypes.MultiTextBox:
                                _logger.LogDebug($"Adding query field(s): {string.Join(",", query_field_names)} (multi-textbox with query fields)");
                                var values = new string[] { search_value1, search_value2, search_value3 };
                                var and_wrapper = new SearchConditions();
                                and_wrapper.LogicalOperator = LogicalOperators.And;
                                index_query.Conditions.Add(and_wrapper);

                                // add in 3 fields
                                foreach (var value in values)
                                {
                                    var or_wrapper = new SearchConditions();
                                    or_wrapper.LogicalOperator = LogicalOperators.Or;
                                    and_wrapper.Conditions.Add(or_wrapper);
                                    foreach (var additional_query_field in query_field_names)
                                    {
                                        or_wrapper.Conditions.Add(new SearchCondition
                                        {
                                            FieldName = additional_query_field,
                                            ViewLevel = search_item.FieldInfo.ViewLevel,
                                            FieldType = search_item.FieldInfo.FieldType,
                                            ComparisonOperator = comparison_operator,
                                            Values = new string[] { value },
                                        });
                                    }

                                }
                                break;
                        }
                    }
                }
            }

            _logger.LogInformation("Executing SearchView");
            // With no panels the query has no conditions, but it is still sent.
            var result = _client.SearchView(query);

            if (result.Success)
            {
                SearchResults_GroupBox.Text = $"Search Results ({result.Value.Count} items found)";
                SearchResults_Control.ShowItems(result.Value.ToArray(), auto_expand_results);
            }
            else
            {
                SearchResults_GroupBox.Text = "Search Results";
                // On failure only the title is reset. The previous results stay in the control
                // because ShowItems is not called.
                MessageBox.Show(this, result.ErrorMessage, "Search failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning($"ExecuteSearch Exception: {ex.Message}");
        }
    }

    /// <summary>
    /// Skips an item whose IndexInfo equals any existing tag. Otherwise it appends a row with a
    /// generated description and recolours and resizes the list. Items are added even when
    /// AllowMultiSelect is false; the list is simply hidden.
    /// </summary>
    private void AddIndexToUserChoicesListView(IndexInfo index_info)
    {
        try
        {
            // check if the index already exists in the list, if it does just exit the method
            foreach (ListViewItem list_view_row in UserChoices_ListView.Items)
            {
                if (IndexInfo.Equals(list_view_row.Tag as IndexInfo, index_info))
                {
                    _logger.LogWarning("Index already exists in user choices list");
                    return;
                }
            }

            var description = GenerateDescriptionForIndex(index_info);

            var list_view_item = new ListViewItem([description, index_info.Url]);
            list_view_item.Tag = index_info;
            UserChoices_ListView.Items.Add(list_view_item);
            AlternateListViewBackgroundColour(UserChoices_ListView);
            ResizeListViewColumns(UserChoices_ListView);

        }
        catch (Exception ex)
        {
            _logger.LogWarning($"AddSelectionToUserChoicesListView Exception: {ex.Message}");
        }
    }

    /// <summary>
    /// When display fields exist, their values joined with "-" replace the description. The text is
    /// then cleaned and shortened. For example, "Smith" and "  12 Main St\n" join as "Smith-  12
    /// Main St\n", the newline becomes a space, and "-  " collapses to its last character, giving
    /// "Smith 12 Main St ".
    /// </summary>
    private string GenerateDescriptionForIndex(IndexInfo index_info)
    {
        // the top item is the full index description
        var description = index_info.Description;

        // concatenate the displayed values for the desription
        if (index_info.DisplayFieldsOrdered.Count() > 0)
        {
            var display_values = index_info.DisplayFieldsOrdered.Select(i => i.Value);
            // Joining empty values adds extra hyphens. The regex steps below collapse them.
            description = string.Join("-", display_values);
        }

        // remove new lines and tabs if they exist
        description = Regex.Replace(description, @"[\r\n\t]", " ");
        // only allow a single space or hyphen
        description = Regex.Replace(description, @"([ -])+", "$1");
        // trim leading and trailing characters
        description = Regex.Replace(description, @"^[ -]", "");
        // `([ -])+` keeps only the last character of each run, so at most one leading or trailing
        // separator remains, and these two replacements remove it. In the example above, the
        // trailing space is removed, giving "Smith 12 Main St".
        description = Regex.Replace(description, @"[ -]$", "");

        // trunctate the string to 38 characters
        if (string.IsNullOrEmpty(description) == false && description.Length > 35)
        {
            // Keeps the first 35 characters and appends "...". A 50-character description
            // therefore becomes 38 characters.
            description = description.Substring(0, 35) + "...";
        }

        return description;
    }

    /// <summary>
    /// Requires a selected view. With SelectedIndex -1, the array access throws.
    /// </summary>
    private ViewLevelInfo GetCurrentView()
    {
        return _availableViews[View_ComboBox.SelectedIndex];
    }
    private bool ViewSearchSettingsExist(string view_name)
    {
        return GetViewSearchSettingsByName(view_name) != null;
    }

    /// <summary>
    /// Returns null when there is no profile or no view list. Otherwise it returns the first
    /// profile view whose name matches case-insensitively.
    /// </summary>
    private ViewSearchSettings GetViewSearchSettingsByName(string view_name)
    {
        if (_searchFormProfile == null || _searchFormProfile.Views == null)
        {
            return null;
        }

        return _searchFormProfile.Views.FirstOrDefault((view) => view.Name.Equals(view_name, StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>
    /// Clears every panel, then rebuilds the current view from its saved criteria or empty. Saved
    /// additional views are restored only if they are still available. Afterwards it focuses the
    /// last panel and updates the Add button, showing the wait cursor throughout.
    /// </summary>
    private void PopulateSearchRows()
    {
        Cursor = Cursors.WaitCursor;
        UseWaitCursor = true;

        try
        {

            // remove any existing rows
            SearchList_TableLayoutPanel.Controls.Clear();
            var view_info = GetCurrentView();

            // The primary panel gets false for its close-button flag, and the restored extra views
            // get true.
            if (_savedSearches.TryGetValue(view_info.ViewName, out var saved_search))
            {
                _logger.LogDebug($"Restoring saved search criteria for view '{view_info.ViewName}'");

                AddViewToSearchList(view_info, saved_search.Rows, false);

                if (saved_search.AdditionalViews != null)
                {
                    foreach (var saved_view_search in saved_search.AdditionalViews)
                    {
                        // Only views that passed the profile filter can be restored; any others
                        // are logged and skipped.
                        var view_info2 = _availableViews.FirstOrDefault(v => string.Equals(v.ViewName, saved_view_search.ViewName, StringComparison.CurrentCultureIgnoreCase));
                        if (view_info2 != null)
                        {
                            AddViewToSearchList(view_info2, saved_view_search.Rows, true);
                        }
                        else
                        {
                            _logger.LogWarning($"Cannot restore search criteria for view '{saved_view_search.ViewName}', view was not found");
                        }
                    }
                }
            }
            else
            {
                _logger.LogDebug($"Configuring the search panel for view '{view_info.ViewName}'");

                AddViewToSearchList(view_info, null, false);
            }

            FocusOnSearchPanels();
            UpdateAddIndexButton();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }

        Cursor = Cursors.Default;
        UseWaitCursor = false;
    }

    

    /// <summary>
    /// When this runs, the combo already shows the new view. SaveCurrentViewSearchCriteria keys by
    /// the panels' own view names, which still belong to the old view, so it must run before
    /// PopulateSearchRows clears those panels.
    /// </summary>
    private void View_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_isLoading)
        {
            return;
        }

        // Save any current search rows for the existing view before resetting
        SaveCurrentViewSearchCriteria();

        PopulateSearchRows();
    }

    /// <summary>
    /// SelectedIndexes is filled before closing. ShowDialog then saves the criteria because the
    /// result is OK.
    /// </summary>
    private void OK_Button_Click(object sender, EventArgs e)
    {
        UpdateSelectedIndexes();

        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>
    /// Multi-select returns every list row in list order. Otherwise it returns only the result
    /// control's selected item. The description is regenerated from each IndexInfo, so preselected
    /// descriptions go through the same cleaning and truncation.
    /// </summary>
    private void UpdateSelectedIndexes()
    {
        SelectedIndexes = null;
        try
        {
            if (AllowMultiSelect)
            {
                SelectedIndexes = new string[UserChoices_ListView.Items.Count];
                for (var i = 0; i < UserChoices_ListView.Items.Count; i++)
                {
                    var index_info = (IndexInfo)UserChoices_ListView.Items[i].Tag;
                    var value = Utilities.BuildDocumentIndexString(GenerateDescriptionForIndex(index_info), index_info.Url);
                    SelectedIndexes[i] = value;
                }
            }
            else
            {
                var index_info = SearchResults_Control.SelectedItem;
                var value = Utilities.BuildDocumentIndexString(GenerateDescriptionForIndex(index_info), index_info.Url);
                SelectedIndexes = new[] { value };
            }

        }
        catch (Exception ex)
        {
            // After an exception, SelectedIndexes stays null and the caller still sees OK.
            _logger.LogWarning("OK_Button_Click Exception: " + ex.Message);
            _logger.LogWarning(ex.StackTrace);
        }
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Only the Delete key is handled. It removes every selected row from the choices list.
    /// </summary>
    private void UserChoices_ListView_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete)
        {
            _logger.LogDebug("Delete key was pressed");
            if (UserChoices_ListView.SelectedItems != null)
            {
                foreach (ListViewItem list_view_item in UserChoices_ListView.SelectedItems)
                {
                    _logger.LogDebug("Removing list view item");
                    UserChoices_ListView.Items.Remove(list_view_item);
                }
            }
        }
    }

    /// <summary>
    /// Setup runs here and not in the constructor, because it needs the arguments that ShowDialog
    /// stores just before showing the form.
    /// </summary>
    private void SearchIndexes_Form_Shown(object sender, EventArgs e)
    {
        UseWaitCursor = true;
        Cursor = Cursors.WaitCursor;

        SetupForm();
        ResizeGroupBoxControls();
        FocusOnSearchPanels();

        UseWaitCursor = false;
        Cursor = Cursors.Default;
    }

    /// <summary>
    /// Uses the view in the combo, not the first panel's view.
    /// </summary>
    private void Add_Button_Click(object sender, EventArgs e)
    {
        var view = (ViewLevelInfo)View_ComboBox.SelectedItem;
        _client.ShowIndexInWebBrowser(view.ViewName, IndexBrowseModes.AddChild);
    }

    /// <summary>
    /// Space adds the item named by the event. Enter adds every selected result, and Ctrl+Enter
    /// also accepts the dialog. The modifier test is exact, so Ctrl+Shift+Enter adds the items but
    /// does not close.
    /// </summary>
    private void SearchResults_Control_ItemKeyDown(IndexInfo item, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Space)
        {
            AddIndexToUserChoicesListView(item);
        }

        if (e.KeyCode == Keys.Enter)
        {
            var items = SearchResults_Control.SelectedItems;

            if (items.Count > 0 && e.KeyCode == Keys.Enter)
            {
                foreach (var selected_item in items)
                {
                    AddIndexToUserChoicesListView(selected_item);
                }
            }

            if (e.Modifiers == Keys.Control)
            {
                UpdateSelectedIndexes();

                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }

    private void SearchResults_Control_ItemMouseDoubleClick(IndexInfo item)
    {
        AddIndexToUserChoicesListView(item);
    }

    private void Search_Button_Click(object sender, EventArgs e)
    {
        Cursor = Cursors.WaitCursor;
        UseWaitCursor = true;

        ExecuteSearch();

        UseWaitCursor = false;
        Cursor = Cursors.Default;
    }

    /// <summary>
    /// Attached to each panel by AddViewToSearchList, so pressing Enter in any panel runs the
    /// search.
    /// </summary>
    private void SearchPanelControl_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            Cursor = Cursors.WaitCursor;
            UseWaitCursor = true;

            ExecuteSearch();

            UseWaitCursor = false;
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Offers only views that are not already panels, sorted by display name, and adds the chosen
    /// one as a closable panel.
    /// </summary>
    private void AddViewToSearchList_Button_Click(object sender, EventArgs e)
    {
        var existing_views = GetNamesOfViewsInSearchList();

        var views = _availableViews.Where(view => !existing_views.Contains(view.ViewName)).OrderBy(view => view.DisplayName).ToArray();

        var panel_names = views.Select(view => view.DisplayName).ToArray();

        IEnumerable<int> selected_view_indexes = null; ;
        _logger.LogInformation("Prompting user for view to add");
        if (_context.GetService<IFormTools>().ShowChooseFromListForm("Add View to Search List", "",
            panel_names, selected_view_indexes, false, out var view_indexes, owner_handle: Handle) == ActionResult.OK)
        {
            // The chosen index maps back to a view because panel_names was built from views in the
            // same order.
            var view = views[view_indexes.First()];
            AddViewToSearchList(view, null, true);

            FocusOnSearchPanels();
            UpdateAddIndexButton();
        }
    }

    /// <summary>
    /// Uses exact-case string comparison, unlike the case-insensitive lookups elsewhere in the
    /// form.
    /// </summary>
    private bool SearchListContainsView(string view_name)
    {
        var existing_search_panel_names = GetNamesOfViewsInSearchList();
        return existing_search_panel_names.Contains(view_name);
    }

    private string[] GetNamesOfViewsInSearchList()
    {
        return SearchList_TableLayoutPanel.Controls.OfType<SearchPanelControl>()
                                                    .Select(panel => panel.ViewInfo.ViewName)
                                                    .ToArray();
    }

    /// <summary>
    /// Does nothing if the view is already a panel. Otherwise it fetches the view's fields from the
    /// client, sets up the panel with settings, lock state and saved rows, attaches the close and
    /// key handlers, and appends it. Exceptions are logged, and the form layout and drawing are
    /// resumed after the catch.
    /// </summary>
    private void AddViewToSearchList(ViewLevelInfo view_info, IList<SavedSearchRowCriteria> saved_search_rows, bool enable_close_button)
    {
        SuspendLayout();
        // Cannot get stuff to draw nicely without suspending the layout, I'm sure there's a better way to do this!
        ControlDrawing.Suspend(this);
        try
        {
            if (!SearchListContainsView(view_info.ViewName))
            {
                var search_panel = new SearchPanelControl();

                var search_settings = GetViewSearchSettingsByName(view_info.ViewName);
                var view_fields = _client.GetViewFields(view_info.ViewName).Value.ToArray();

                SearchList_TableLayoutPanel.SuspendLayout();
                try
                {
                    search_panel.Initialise(_client, _context);
                    search_panel.SetupRows(view_info, view_fields, search_settings, _lockFields, saved_search_rows, enable_close_button);

                    search_panel.CloseButtonClick += SearchPanelControl_CloseButtonClick;
                    search_panel.KeyDown += SearchPanelControl_KeyDown;

                    search_panel.Dock = DockStyle.Top;

                    search_panel.AutoSize = true;
                    search_panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    search_panel.Margin = new Padding(3, 3, 3, 3);

                    // The designer gives the table one row. AddRows lets each new panel get its
                    // own row.
                    SearchList_TableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
                    SearchList_TableLayoutPanel.Controls.Add(search_panel);


                }
                finally
                {
                    SearchList_TableLayoutPanel.ResumeLayout(false);
                    SearchList_TableLayoutPanel.PerformLayout();
                }


            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
        ResumeLayout();
        ControlDrawing.Resume(this);
    }

    /// <summary>
    /// Uses the first panel's view settings, and enables the button when that view has none. With
    /// no panels the state is left unchanged. The cast expects only SearchPanelControl children in
    /// the table.
    /// </summary>
    private void UpdateAddIndexButton()
    {
        if (SearchList_TableLayoutPanel.Controls.Count > 0)
        {
            var search_panel_control = (SearchPanelControl)SearchList_TableLayoutPanel.Controls[0];

            var setting = GetViewSearchSettingsByName(search_panel_control.ViewInfo.ViewName);
            if (setting != null)
            {
                Add_Button.Enabled = setting.EnableAddIndexButton;
            }
            else
            {
                Add_Button.Enabled = true;
            }
        }

    }

    /// <summary>
    /// The Add button is recomputed because the first panel may now belong to another view.
    /// </summary>
    private void SearchPanelControl_CloseButtonClick(object sender, EventArgs e)
    {
        SuspendLayout();
        // Cannot get stuff to draw nicely without suspending the layout, I'm sure there's a better way to do this!
        ControlDrawing.Suspend(this);
        try
        {
            RemoveSearchPanelControl(sender as SearchPanelControl);
            UpdateAddIndexButton();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
        ResumeLayout();
        ControlDrawing.Resume(this);
    }

    /// <summary>
    /// Ignores panels that are not in the table.
    /// </summary>
    private void RemoveSearchPanelControl(SearchPanelControl search_panel_control)
    {
        if (SearchList_TableLayoutPanel.Controls.Contains(search_panel_control))
        {
            SearchList_TableLayoutPanel.SuspendLayout();
            SearchList_TableLayoutPanel.Controls.Remove(search_panel_control);
            SearchList_TableLayoutPanel.ResumeLayout();
        }
    }

    /// <summary>
    /// The last panel is the one added most recently.
    /// </summary>
    private void FocusOnSearchPanels()
    {
        if (SearchList_TableLayoutPanel.Controls.Count > 0)
        {
            var last = SearchList_TableLayoutPanel.Controls.Count - 1;
            var control = ((SearchPanelControl)SearchList_TableLayoutPanel.Controls[last]);
            control.SetFocus();
        }
    }

    /// <summary>
    /// Returns the first panel whose view name matches case-insensitively, or null.
    /// </summary>
    private SearchPanelControl GetSearchPanelControlByViewName(string view_name)
    {
        return SearchList_TableLayoutPanel.Controls.OfType<SearchPanelControl>()
            .FirstOrDefault((x) => x.ViewInfo.ViewName.Equals(view_name, StringComparison.CurrentCultureIgnoreCase));
    }

    /// <summary>
    /// Removing the dictionary entry also discards the saved additional views, so the rebuilt list
    /// has one empty panel for the combo's view.
    /// </summary>
    private void Reset_Button_Click(object sender, EventArgs e)
    {
        var view_info = GetCurrentView();

        if (view_info != null)
        {
            // remove any saved search rows for the current view and then reset the panel
            _savedSearches.Remove(view_info.ViewName);
        }

        PopulateSearchRows();

        SearchResults_Control.ClearItems();
    }

    /// <summary>
    /// Only AddIndex and EditIndex depend on settings. AddIndex is enabled when the result's level
    /// is below the view's maximum; for example, level 2 of 3 is enabled and level 3 is not. An
    /// exception or an unlisted option leaves the item disabled.
    /// </summary>
    private void SearchResults_Control_ContextMenuItemLoad(IndexInfo selected_index, IndexViewControl.ContextMenuOptions menu_item, out bool enable_item)
    {
        // Default all items to disabled, and enable the ones we want to use
        enable_item = false;

        try
        {
            // The lookup uses the result's own view name, which can differ from the view in the
            // combo.
            var search_setting = GetViewSearchSettingsByName(selected_index.ViewName);

            switch (menu_item)
            {
                case IndexViewControl.ContextMenuOptions.AddIndex:
                    if (search_setting != null && search_setting.EnableAddIndexButton)
                    {
                        var max_levels = _client.GetViewMaxLevels(selected_index.ViewName).Value;
                        enable_item = (selected_index.Level < max_levels);
                    }
                    break;

                case IndexViewControl.ContextMenuOptions.EditIndex:
                    enable_item = (search_setting != null && search_setting.AllowEditIndex);
                    break;

                case IndexViewControl.ContextMenuOptions.ShowLinks:
                    enable_item = true;
                    break;

                case IndexViewControl.ContextMenuOptions.Properties:
                    enable_item = true;
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    private void SearchResults_Control_ContextMenuItemClick(IndexInfo selected_index, IndexViewControl.ContextMenuOptions menu_item)
    {
        try
        {
            switch (menu_item)
            {
                case IndexViewControl.ContextMenuOptions.AddIndex:
                    // The level passed is one below the selected index's level.
                    _client.ShowIndexInWebBrowser(selected_index.Url, IndexBrowseModes.AddChild, selected_index.Level + 1);
                    break;

                case IndexViewControl.ContextMenuOptions.EditIndex:
                    _client.ShowIndexInWebBrowser(selected_index.Url, IndexBrowseModes.InfoForm);
                    break;

                case IndexViewControl.ContextMenuOptions.ShowLinks:
                    _client.ShowIndexInWebBrowser(selected_index.Url, IndexBrowseModes.LinksForm);
                    break;

                case IndexViewControl.ContextMenuOptions.Properties:
                    ShowPropertiesForIndex(selected_index);
                    break;
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, ex.ToString());
        }
    }

    private void ShowPropertiesForIndex(IndexInfo index_info)
    {
        // The properties form is modal, owned by this form, and disposed when it closes.
        using (var form = new IndexProperties_Form(_context, _client))
        {
            form.ShowDialog(index_info, this);
        }
    }

    private void Main_TableLayoutPanel_Resize(object sender, EventArgs e)
    {
        ResizeGroupBoxControls();
    }

    /// <summary>
    /// Works out the height left after the fixed rows and the minimum heights of the visible
    /// growable boxes. Main height 582 minus 31 for the view row, 42 for the buttons, 6 for the
    /// search-list margin, and 106 each for results and choices gives 291. The search list is
    /// capped at that height, with a floor of 100, and scrolls instead of crowding the lower boxes.
    /// </summary>
    private void ResizeGroupBoxControls()
    {
        ControlDrawing.Suspend(this);
        try
        {
            var non_list_height = View_FlowLayoutPanel.Height + View_FlowLayoutPanel.Margin.Vertical;
            non_list_height += DialogButtons_TableLayoutPanel.Height + DialogButtons_TableLayoutPanel.Margin.Vertical;
            non_list_height += SearchList_GroupBox.Margin.Vertical;

            if (SearchResults_GroupBox.Visible)
            {
                non_list_height += SearchResults_GroupBox.MinimumSize.Height + SearchResults_GroupBox.Margin.Vertical;
                var searchlist_row = Main_TableLayoutPanel.GetRow(SearchResults_GroupBox);
                // Restores the row's percentage share when the box is visible. A hidden box gets 0
                // so the other row takes the space.
                Main_TableLayoutPanel.RowStyles[searchlist_row].Height = 60;
            }
            else
            {
                var searchlist_row = Main_TableLayoutPanel.GetRow(SearchResults_GroupBox);
                Main_TableLayoutPanel.RowStyles[searchlist_row].Height = 0;
            }

            if (UserChoices_GroupBox.Visible)
            {
                non_list_height += UserChoices_GroupBox.MinimumSize.Height + UserChoices_GroupBox.Margin.Vertical;
                var searchlist_row = Main_TableLayoutPanel.GetRow(UserChoices_GroupBox);
                Main_TableLayoutPanel.RowStyles[searchlist_row].Height = 40;
            }
            else
            {
                var searchlist_row = Main_TableLayoutPanel.GetRow(UserChoices_GroupBox);
                Main_TableLayoutPanel.RowStyles[searchlist_row].Height = 0;
            }

            var max_group_box_height = Math.Max(100, Main_TableLayoutPanel.Height - non_list_height);
            var max_group_box_width = Main_TableLayoutPanel.Width;
            SearchList_GroupBox.MaximumSize = new Size(max_group_box_width, max_group_box_height);

            // inner padding/margins from the container to list table, and also the vertical scrollbar
            max_group_box_height -= SearchList_GroupBox.Padding.Vertical;
            max_group_box_height -= SearchList_TableLayoutPanel.Margin.Vertical;

            // Keeps the column to the right free for the Search and Reset buttons. For example,
            // 946 minus (80+6) minus 6 gives 854.
            max_group_box_width = SearchList_GroupBox.ClientRectangle.Width;
            max_group_box_width -= Search_Button.Width + Search_Button.Margin.Horizontal;
            max_group_box_width -= SearchList_TableLayoutPanel.Margin.Horizontal;

            // The right padding equals the scrollbar width, so a vertical scrollbar does not cover
            // the panels.
            SearchList_TableLayoutPanel.Padding = new Padding(0, 0, SystemInformation.VerticalScrollBarWidth, 0);
            SearchList_TableLayoutPanel.MaximumSize = new Size(max_group_box_width, max_group_box_height);
            SearchList_TableLayoutPanel.Width = max_group_box_width;
        }
        finally
        {
            ControlDrawing.Resume(this);
        }

    }
}
