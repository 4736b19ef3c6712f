using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Settings;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.UI.Models;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Controls;

/// <summary>
/// Manage allowing user to enter search criteria for a particular view
/// </summary>
/// <remarks>
/// There should only be a single instance of this class created (for a given layout panel)
/// which is re-used when the user submits a new search or re-visits a view
/// </remarks>
public partial class SearchPanelControl : UserControl
{
    #region Interface
    /// <summary>
    /// Occurs when the close button is clicked.
    /// </summary>

    public event EventHandler? CloseButtonClick;


    /// <summary>
    /// This must run before SetupRows or SetFocus. Until then the client, logger and context fields
    /// hold null.
    /// </summary>
    internal void Initialise(IEcmClient client, IContext context)
    {
        // Set member variables
        _client = client;
        _logger = context.Logger;
        _context = context;
    }

    public ViewLevelInfo? ViewInfo { get { return _viewInfo; } }


    /// <summary>
    /// Remove all search criteria rows from the panel
    /// </summary>
    public void ClearSearchRows()
    {
        // Suspend layout changes
        SuspendLayout();

        // Remove any existing controls
        while (SearchRows_TableLayoutPanel.Controls.Count > 0)
        {
            // Index 0 is taken each time because every removal shrinks the collection. The cast
            // assumes the table holds only SearchRowControl children.
            var ctrl = SearchRows_TableLayoutPanel.Controls[0] as SearchRowControl;

            // Remove events handlers
            ctrl!.AddRowClick -= SearchRowControl_AddRowClick;
            ctrl!.DeleteRowClick -= SearchRowControl_DeleteRowClick;
            ctrl!.FieldValueKeyDown -= SearchRowControl_FieldValueKeyDown;

            SearchRows_TableLayoutPanel.Controls.Remove(ctrl);
            // Handlers are detached before Dispose so that a disposed row cannot call back into
            // the panel.
            ctrl.Dispose();
        }

        // Resume layout changes
        ResumeLayout();
    }

    public void SetFocus()
    {
        // Set focus to 1st criteria textbox
        if (SearchRows_TableLayoutPanel.Controls.Count > 0)
        {
            _logger.LogDebug("Focusing on first search criteria row");
            ((SearchRowControl)SearchRows_TableLayoutPanel.Controls[0]).SetFocus();
        }
    }

    /// <summary>
    /// Is the search panel control expanded to show search rows?
    /// </summary>
    public bool IsExpanded
    {
        get { return _isExpanded; }
    }


    /// <summary>
    /// Expand or collapse the search panel control
    /// </summary>
    public void ExpandCollapse(bool expand)
    {
        // The XOR is true only when the requested state differs from the current one, so asking
        // for the state the panel is already in changes no layout and no icon.
        if (expand ^ IsExpanded)
        {
            SuspendLayout();
            // Drawing is suspended together with layout and is resumed below, after ResumeLayout.
            ControlDrawing.Suspend(this);

            // Toggle the visibility of the search rows (which will resize the control)
            SearchRows_TableLayoutPanel.Visible = expand;

            // Toggle icons
            ExpandCollapse_Button!.Image = expand ?
                Resources.Icons.Collapse :
                Resources.Icons.Expand;

            // The flag changes only when the visibility actually changes.
            _isExpanded = expand;
            ResumeLayout();
            ControlDrawing.Resume(this);
        }
    }



    /// <summary>
    /// Setup the rows within the search panel control from the set of properties
    /// </summary>
    /// <param name="view_info">View to be used to fill the data</param>
    /// <param name="field_array">Fields belonging to the view</param>
    public void SetupRows(ViewLevelInfo view_info, ViewFieldInfo[] field_array, ViewSearchSettings? view_search_settings, bool lock_display_fields, IList<SavedSearchRowCriteria> saved_search_rows, bool enable_close_button)
    {

        // Make sure there are some viewFields
        if (field_array.Length == 0)
        {
            _logger.LogWarning("View fields parameter is null, aborting operation");
            return;
        }

        // The catch logs and swallows the exception, so the panel can be left partly filled. The
        // finally still resumes layout and drawing.
        try
        {
            // Set member variables
            _viewInfo = view_info;
            _viewFields = field_array;
            _viewSearchSettings = view_search_settings;
            _lockDisplayFields = lock_display_fields;

            ControlDrawing.Suspend(this);
            SuspendLayout();

            // Initialise status
            ViewName_Label.Text = view_info.DisplayName;
            ExpandCollapse_Button.Image = Resources.Icons.Collapse;
            // The close button is disabled, not hidden.
            Close_Button.Enabled = enable_close_button;
            // ExpandCollapse does nothing when the panel is already expanded, which is why the
            // Collapse icon is set on the line above as well. When a re-used panel was left
            // collapsed, this makes the rows visible again.
            ExpandCollapse(true);

            // Remove them already in there
            ClearSearchRows();

            // Whether to use view search rows or default search fields from the passed in parameter
            if (UseViewSearchSettingsFields(saved_search_rows))
            {
                // Extract from the settings
                AddViewSearchSettingsFieldRows(saved_search_rows);
            }
            else
            {
                // Extract from Saved Views setting:     (buttonsearchwithnavigation_success)
                AddSearchRows(saved_search_rows);
            }

            // If no rows were added
            if (SearchRows_TableLayoutPanel.Controls.Count == 0)
            {
                // Add a basic row
                _logger.LogInformation($"Adding default search row, Field = {GetViewDefaultFieldName()}");
                // The guard at the top ensures _viewFields has at least one entry here.
                AddSearchCriteriaRow(_viewFields[0], [""]);
            }

            // Align input controls for rows
            AlignSearchRowInputControls();

            // Update row Add/Edit/Delete buttons
            UpdateSearchRowControlButtons();
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, $"{ex}");
        }
        finally
        {
            ResumeLayout();
            ControlDrawing.Resume(this);
        }
    }

    public List<SavedSearchRowCriteria> GetSearchRowCriteriaToSave()
    {
        // Rows are saved under QueryName, which GetViewFieldInfoByName tries first when they are
        // restored.
        var rows = new List<SavedSearchRowCriteria>();

        foreach (var row_ctrl in GetSearchRowControlsByRowOrder())
        {
            rows.Add(new SavedSearchRowCriteria
            {
                FieldName = row_ctrl.FieldInfo.QueryName,
                ViewLevel = row_ctrl.FieldInfo.ViewLevel,
                SearchValue1 = row_ctrl.SearchValue1,
                SearchValue2 = row_ctrl.SearchValue2,
                SearchValue3 = row_ctrl.SearchValue3,
                AndSearch = row_ctrl.AndSearch
            });
        }

        return rows;
    }

    /// <summary>
    /// Create the search criteria for each search row
    /// </summary>
    public IEnumerable<SearchRowCriteria> GetSearchRowCriteria()
    {
        foreach (var row_ctrl in GetSearchRowControlsByRowOrder())
        {
            var criteria = new SearchRowCriteria();
            criteria.FieldInfo = row_ctrl.FieldInfo;
            criteria.SearchSettings = row_ctrl.SearchSettings;
            criteria.SearchValue1 = row_ctrl.SearchValue1;
            criteria.SearchValue2 = row_ctrl.SearchValue2;
            criteria.SearchValue3 = row_ctrl.SearchValue3;
            criteria.AndSearch = row_ctrl.AndSearch;

            yield return criteria;
        }
    }


    #endregion

    #region Member Variables
    /// <summary>
    /// The panel starts expanded, matching the designer's visible rows and Collapse icon.
    /// </summary>
    private bool _isExpanded = true;

    /// <summary>
    /// These hold null until Initialise and SetupRows assign them.
    /// </summary>
    private IEcmClient _client = null!;
    private ILogger _logger = null!;
    private IContext _context = null!;
    private ViewFieldInfo[] _viewFields = null!;
    private ViewLevelInfo _viewInfo = null!;
    private ViewSearchSettings? _viewSearchSettings;
    private bool _lockDisplayFields;



    #endregion

    #region Constructors / Destructors

    public SearchPanelControl()
    {
        InitializeComponent();
    }

    #endregion

    #region Search Criteria Rows
    /// <summary>
    /// Get the names of the fields currently displayed for search criteria in a given view
    /// </summary>
    private string[] GetCurrentSearchFieldNames()
    {
        return SearchRows_TableLayoutPanel.Controls
            .Cast<SearchRowControl>()
            .Select(x => x.FieldInfo.QueryName)
            .ToArray();
    }

    /// <summary>
    /// Add a search criteria row to the layout panel
    /// </summary>
    private void AddSearchCriteriaRow(ViewFieldInfo field_info, string[]? search_values, bool? and_search = null, int insert_at_row = -1)
    {
        if (field_info == null)
        {
            // This is thrown before SuspendLayout, so no suspended layout is left open. When the
            // caller is one of the add or edit handlers, their catch logs it.
            throw new ArgumentNullException(nameof(field_info), "Parameter is mandatory");
        }

        // Add row with a little performance boost
        SearchRows_TableLayoutPanel.SuspendLayout();
        // AddRows lets the table grow past its designer RowCount of 1 as rows are added.
        SearchRows_TableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.AddRows;

        try
        {
            // Search Settings (used for display purposes), create a new if the field settings is not found
            var settings = GetOrCreateFieldSearchSettings(field_info);

            // Evaluate any values that may contain ${Document...} placeholders
            search_values = search_values?.Select(v => _context.ReplacePlaceholders(v)).ToArray();

            var ctrl = new SearchRowControl();
            ctrl.SuspendLayout();
            ctrl.SetupRow(field_info, settings, search_values, and_search);

            // Dock saving control
            ctrl.Dock = DockStyle.Fill;
            ctrl.AutoSize = true;
            ctrl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ctrl.Margin = new Padding(0);
            // The row's layout is resumed before it is added, so it sizes itself once inside the
            // table.
            ctrl.ResumeLayout();

            // Add events handlers
            ctrl.DeleteButtonVisible = false;
            ctrl.EditButtonVisible = false;
            ctrl.EditButtonVisible = false;

            ctrl.AddRowClick += SearchRowControl_AddRowClick;
            ctrl.EditRowClick += SearchRowControl_EditRowClick;
            ctrl.DeleteRowClick += SearchRowControl_DeleteRowClick;
            ctrl.FieldValueKeyDown += SearchRowControl_FieldValueKeyDown;

            // If inserting at a particular row
            if (insert_at_row == -1)
            {
                // Add to bottom
                SearchRows_TableLayoutPanel.Controls.Add(ctrl);
            }
            else
            {
                // Add at the specified row
                SearchRows_TableLayoutPanel.Controls.Add(ctrl, 0, insert_at_row);
            }
        }
        catch (Exception ex)
        {
            // The exception is logged and not rethrown, so the ResumeLayout below still runs and
            // the caller carries on.
            _logger.LogWarning(ex, $"{ex}");
        }

        SearchRows_TableLayoutPanel.ResumeLayout();
    }

    /// <summary>
    /// Get or create a field setting
    /// </summary>
    private FieldSearchSettings GetOrCreateFieldSearchSettings(ViewFieldInfo field_info)
    {
        // Search Settings (used for display purposes), create a new if the field settings is not found
        if (_viewSearchSettings != null)
        {
            // Get or create settings
            var settings = _viewSearchSettings.FindFieldByNameAndLevel(field_info.QueryName, field_info.ViewLevel)
                           ?? _viewSearchSettings.FindFieldByNameAndLevel(field_info.FieldName, field_info.ViewLevel);
            if (settings != null)
            {
                return settings;
            }
        }

        // Return new
        return new FieldSearchSettings(field_info.QueryName)
        {
            DisplayName = field_info.Caption,
            ViewLevel = field_info.ViewLevel,
            InputType = FieldInputTypes.TextBox,
            ComparisonType = FieldComparisonTypes.Default,
            AdditionalQueryFields = null
        };
    }


    /// <summary>
    /// Get the available field captions based on fields not already being used in search rows
    /// </summary>
    private string[] GetAvailableFieldCaptionsSorted()
    {
        var current_fields = GetCurrentSearchFieldNames();

        // Get the displayable fields (can allow searching more than one view level)
        var caption_array = _viewFields
            .Where(field => { return !current_fields.Any(f => string.Equals(f, field.QueryName, StringComparison.CurrentCultureIgnoreCase)); })
            .OrderBy(field => field.Caption)
            .Select(field => field.Caption)
            .ToArray();

        // Return display fields not already shown
        return caption_array;
    }

    /// <summary>
    /// Event handler for editing an existing search row to change the search field
    /// </summary>
    private void SearchRowControl_EditRowClick(object? sender, EventArgs e)
    {
        ControlDrawing.Suspend(this);
        SuspendLayout();

        try
        {
            var caption_array = GetAvailableFieldCaptionsSorted();

            // Show a thing form asking user for the field
            _logger.LogInformation($"Prompting user to select field to change to");
            if (_context.GetService<IFormTools>().ShowChooseFromListForm("Change To Field", "", caption_array, "", out var selected_caption, owner_handle: Handle) == ActionResult.Ok)
            {
                // Get the field name
                var field_info = GetViewFieldInfoByCaption(_viewFields, selected_caption);

                // The position is taken before the row is removed, so the replacement goes into
                // the same table row.
                var position = SearchRows_TableLayoutPanel.GetPositionFromControl((Control)sender!);
                SearchRows_TableLayoutPanel.Controls.Remove((Control)sender!);
                // The replacement row starts with one empty value and the default And/Or choice.
                AddSearchCriteriaRow(field_info, [""], null, position.Row);

                // Align input controls for rows
                AlignSearchRowInputControls();

                // Update row Add/Edit/Delete buttons
                UpdateSearchRowControlButtons();
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, $"{ex}");
        }

        ResumeLayout();
        ControlDrawing.Resume(this);
    }

    /// <summary>
    /// Event handler for an add row button click
    /// </summary>
    private void SearchRowControl_AddRowClick(object? sender, EventArgs e)
    {
        ControlDrawing.Suspend(this);
        SuspendLayout();

        try
        {
            var caption_array = GetAvailableFieldCaptionsSorted();

            // Show a thing form asking user for the field
            _logger.LogInformation($"Prompting user for search field");
            if (_context.GetService<IFormTools>().ShowChooseFromListForm("Add Search Field", "", caption_array, "", out var selected_caption, owner_handle: Handle) == ActionResult.Ok)
            {
                // Get the field name
                var field_info = GetViewFieldInfoByCaption(_viewFields, selected_caption);

                // Add new row
                AddSearchCriteriaRow(field_info, [""]);

                // Align input controls for rows
                AlignSearchRowInputControls();

                // Update row Add/Edit/Delete buttons
                UpdateSearchRowControlButtons();
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, $"{ex}");
        }

        ResumeLayout();
        ControlDrawing.Resume(this);
    }

    /// <summary>
    /// Event handler for a delete row button click
    /// </summary>
    private void SearchRowControl_DeleteRowClick(object? sender, EventArgs e)
    {
        ControlDrawing.Suspend(this);
        SuspendLayout();

        // If this is a search control being deleted
        if (SearchRows_TableLayoutPanel.Controls.Contains((Control)sender!))
        {
            SearchRows_TableLayoutPanel.Controls.Remove((Control)sender!);

            // Align input controls for rows
            AlignSearchRowInputControls();

            // Update row Add/Edit/Delete buttons
            UpdateSearchRowControlButtons();
        }

        ResumeLayout();
        ControlDrawing.Resume(this);
    }

    /// <summary>
    /// Retrieves the search criteria row based on row index
    /// </summary>
    private SearchRowControl? GetSearchCriteriaRow(int row_index)
    {
        // An index of -1 or one past the end gives null. Arrowing up from the first row or down
        // from the last row therefore does nothing rather than wrapping.
        if (SearchRows_TableLayoutPanel.Controls.Count > 0 && row_index >= 0 && row_index < SearchRows_TableLayoutPanel.Controls.Count)
        {
            return SearchRows_TableLayoutPanel.Controls[row_index] as SearchRowControl;
        }

        return null;
    }

    /// <summary>
    /// Determine if we should use the view search settings
    /// </summary>
    private bool UseViewSearchSettingsFields(IList<SavedSearchRowCriteria>? saved_search_rows)
    {
        // Assign empty list to simplify other code
        saved_search_rows ??= [];

        // If using locked fields,       OR        there's no saved search row criteria to use instead
        if (_viewSearchSettings != null && _viewSearchSettings.Fields != null && _viewSearchSettings.Fields.Any())
        {
            // When locked, configured fields always win over saved rows. When unlocked, saved rows
            // replace them whenever there are any.
            if (_lockDisplayFields || saved_search_rows.Count == 0)
            {
                return true;
            }
        }

        // Use saved search rows
        return false;
    }



    private void AddSearchRows(IList<SavedSearchRowCriteria>? saved_search_rows)
    {
        // With no saved rows, nothing is added here and SetupRows falls back to a single default
        // row.
        if (saved_search_rows == null)
        {
            return;
        }

        // Create a row for each set found
        foreach (var saved_search_row in saved_search_rows)
        {
            // If this field exists in the set of viewFields
            if (ViewFieldInfoExists(_viewFields, saved_search_row.FieldName, saved_search_row.ViewLevel))
            {
                var search_values = new[] { saved_search_row.SearchValue1, saved_search_row.SearchValue2, saved_search_row.SearchValue3 };
                _logger.LogInformation($"Adding saved search row: Field='{saved_search_row.FieldName}', ViewLevel={saved_search_row.ViewLevel} SearchValues='{string.Join("||", search_values)}' AndSearch={saved_search_row.AndSearch}");

                AddSearchCriteriaRow(GetViewFieldInfoByName(_viewFields, saved_search_row.FieldName, saved_search_row.ViewLevel),
                    search_values, saved_search_row.AndSearch);
            }
        }
    }

    /// <summary>
    /// Add search rows from a view settings,
    /// and add any custom search fields from the saved search row criteria (passed in)
    /// </summary>
    private void AddViewSearchSettingsFieldRows(IList<SavedSearchRowCriteria>? saved_search_rows)
    {
        // Assign empty list to simplify other code
        saved_search_rows ??= [];

        // Fields are locked, just add view settings fields
        if (_viewSearchSettings != null && _viewSearchSettings.Fields.Count > 0)
        {
            // Add view settings fields in the order specified
            foreach (var setting in _viewSearchSettings.Fields)
            {
                // Configured fields that are not in this view are skipped, so fewer rows than
                // configured may appear.
                var field_info = GetViewFieldInfoByName(_viewFields, setting.FieldName, setting.ViewLevel);
                if (field_info == null)
                {
                    _logger.LogWarning($"View field '{setting.FieldName}' does not exist");
                    continue;
                }

                // This is the configured default, used when no saved row matches.
                var default_value = new[] { setting.DefaultValue };
                bool? and_search = null;

                // Default value
                var saved_row = saved_search_rows.FirstOrDefault(r => (string.Equals(r.FieldName, field_info.QueryName, StringComparison.CurrentCultureIgnoreCase) ||
                                                                       string.Equals(r.FieldName, field_info.FieldName, StringComparison.CurrentCultureIgnoreCase))
                                                                      && r.ViewLevel == field_info.ViewLevel);
                // A saved value for the same field (query or field name, ignoring case, same
                // level) replaces the configured default and its And/Or choice.
                if (saved_row != null)
                {
                    // A previous search has a field already set
                    default_value = new[] { saved_row.SearchValue1, saved_row.SearchValue2, saved_row.SearchValue3 };
                    and_search = saved_row.AndSearch;
                }

                // Configured rows are added first, in settings order. Saved rows for other fields
                // are appended after them in the loop below.
                _logger.LogInformation($"Adding configured search row: Field='{setting.FieldName}' ViewLevel={setting.ViewLevel} SearchValues='{string.Join("||", default_value)}' AndSearch={and_search}");
                AddSearchCriteriaRow(field_info, default_value, and_search);
            }

            // Add custom search fields from the saved search criteria (which are NOT part of the view settings)
            foreach (var row in saved_search_rows)
            {
                var field_info = GetViewFieldInfoByName(_viewFields, row.FieldName, row.ViewLevel);
                if (field_info == null)
                {
                    _logger.LogWarning($"View field {row.FieldName} does not exist. ViewLevel={row.ViewLevel}");
                    continue;
                }

                // This compares FieldInfo by reference. That works because both sides come from
                // the same _viewFields array through GetViewFieldInfoByName, so the same name and
                // level give the same instance. A second saved row for a field that already has a
                // row is skipped.
                if (!SearchRows_TableLayoutPanel.Controls.OfType<SearchRowControl>().Any(c => c.FieldInfo == field_info))
                {
                    var search_values = new[] { row.SearchValue1, row.SearchValue2, row.SearchValue3 };
                    _logger.LogInformation($"Adding custom search row: Field='{row.FieldName}' ViewLevel={row.ViewLevel} SearchValues='{string.Join("||", search_values)}' AndSearch={row.AndSearch}");
                    AddSearchCriteriaRow(field_info, search_values, row.AndSearch);
                }
            }
        }
    }

    private int CalculateWidthForSearchRowLabels()
    {
        // Labels are at least 50 px wide, and each label's measured text gets 10 px of padding.
        // For example, labels of 72 and 40 px give max(50, 82, 50) = 82.
        var width = 50;

        // Get the max width of the search rows
        foreach (SearchRowControl? ctrl in SearchRows_TableLayoutPanel.Controls)
        {
            var row_size = TextRenderer.MeasureText(ctrl!.DisplayName, ctrl!.Font);
            width = Math.Max(width, row_size.Width + 10);
        }

        return width;
    }

    /// <summary>
    /// Align search row input controls
    /// </summary>
    private void AlignSearchRowInputControls()
    {
        var width = CalculateWidthForSearchRowLabels();

        // Set the width of each row
        foreach (SearchRowControl ctrl in SearchRows_TableLayoutPanel.Controls)
        {
            // All rows share one label width so their input controls line up.
            ctrl.LabelColumnWidth = width;
        }
    }

    private void UpdateSearchRowControlButtons()
    {
        // Loop through the rows sorted by row position
        var ordered_search_rows = GetSearchRowControlsByRowOrder();
        for (var i = 0; i < ordered_search_rows.Length; i++)
        {
            var row_ctrl = ordered_search_rows[i];

            // Show add button on the last row
            row_ctrl.AddButtonVisible = (i == ordered_search_rows.Length - 1);

            // Show delete button on rows past the first row
            if (_lockDisplayFields)
            {
                // Show because it's not the first row (which we don't allow)
                row_ctrl.DeleteButtonVisible = (i > 0) && !IsSearchRowLocked(row_ctrl.FieldInfo, _viewSearchSettings);
                row_ctrl.EditButtonVisible = !IsSearchRowLocked(row_ctrl.FieldInfo, _viewSearchSettings);
            }
            else
            {
                row_ctrl.DeleteButtonVisible = (i > 0);
                row_ctrl.EditButtonVisible = true;
            }
        }
    }

    private SearchRowControl[] GetSearchRowControlsByRowOrder()
    {
        // Rows are ordered by their TableLayoutPanel row, not by their index in Controls. A row
        // inserted by the edit handler at a given row can sit at a different Controls index.
        var ordered_search_rows = SearchRows_TableLayoutPanel.Controls.OfType<SearchRowControl>().OrderBy(x => SearchRows_TableLayoutPanel.GetPositionFromControl(x).Row).ToArray();
        return ordered_search_rows;
    }

    private string GetViewDefaultFieldName()
    {
        if (_viewSearchSettings != null && _viewSearchSettings.Fields.Count > 0)
        {
            return _viewSearchSettings.Fields[0].FieldName;
        }

        if (_viewFields.Length > 0)
        {
            return _viewFields[0].FieldName;
        }

        // Here Be Danger
        return null!;
    }
    #endregion

    #region Key board handling

    private void SearchRowControl_FieldValueKeyDown(object? sender, KeyEventArgs e)
    {
        var row_ctrl = sender as SearchRowControl;

        // Down arrow behaviour
        if (e.KeyCode == Keys.Down)
        {
            if (SearchRows_TableLayoutPanel.Controls.Contains(row_ctrl))
            {
                // The neighbour is found by Controls index.
                var search_row_index = SearchRows_TableLayoutPanel.Controls.GetChildIndex(row_ctrl!);

                var search_row = GetSearchCriteriaRow(search_row_index + 1);
                search_row?.Focus();
            }
            // Up and Down are handled here and return without passing the key on.
            return;
        }
        // Up arrow
        if (e.KeyCode == Keys.Up)
        {
            if (SearchRows_TableLayoutPanel.Controls.Contains(row_ctrl))
            {
                var search_row_index = SearchRows_TableLayoutPanel.Controls.GetChildIndex(row_ctrl!);

                var search_row = GetSearchCriteriaRow(search_row_index - 1);
                search_row?.Focus();
            }

            return;
        }

        base.OnKeyDown(e);
    }

    #endregion

    #region Static methods

    /// <summary>
    /// Is the search row locked?
    /// </summary>
    [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
    private static bool IsSearchRowLocked(ViewFieldInfo field_info, ViewSearchSettings? view_search_settings)
    {
        if (view_search_settings != null)
        {
            // Test for query name and field name matching
            if (view_search_settings.FindFieldByNameAndLevel(field_info.QueryName, field_info.ViewLevel) != null)
            {
                return true;
            }
            if (view_search_settings.FindFieldByNameAndLevel(field_info.FieldName, field_info.ViewLevel) != null)
            {
                return true;
            }
        }

        // Not found
        return false;
    }

    /// <summary>
    /// Get a field by name
    /// </summary>
    private static ViewFieldInfo? GetViewFieldInfoByName(ViewFieldInfo[] field_array, string field_name, int view_level)
    {
        // An empty array gives null, the same as no match.
        if (field_array.Length == 0)
        {
            return null;
        }

        // Search for query name
        var view_field = field_array.FirstOrDefault(field => field.QueryName.Equals(field_name, StringComparison.CurrentCultureIgnoreCase) && view_level == field.ViewLevel);
        if (view_field != null)
        {
            return view_field;
        }

        // Search for options field name (legacy browser)
        view_field = field_array.FirstOrDefault(field => field.FieldName.Equals(field_name, StringComparison.CurrentCultureIgnoreCase) && view_level == field.ViewLevel);

        // Ok to return a null
        return view_field;
    }


    private static ViewFieldInfo? GetViewFieldInfoByCaption(ViewFieldInfo[] field_array, string field_caption)
    {
        if (field_array.Length == 0)
        {
            return null;
        }

        // Captions match ignoring case. If captions repeat, the first field wins.
        var view_field = field_array.FirstOrDefault(view => view.Caption.Equals(field_caption, StringComparison.CurrentCultureIgnoreCase));

        // Ok to return a null
        return view_field;
    }


    private static bool ViewFieldInfoExists(ViewFieldInfo[] field_array, string field_name, int view_level)
    {
        return (GetViewFieldInfoByName(field_array, field_name, view_level) != null);
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Toggle visibility of the search panel
    /// </summary>
    private void ExpandCollapse_Button_Click(object sender, EventArgs e)
    {
        // The button toggles between the two states through ExpandCollapse.
        ExpandCollapse(!IsExpanded);
    }

    private void Close_Button_Click(object sender, EventArgs e)
    {
        // Raise the handler
        CloseButtonClick?.Invoke(this, e);
    }

    #endregion
}
