/*
 * Edits the settings of a configuration's OMR groups in a dialog that shows one grid row per group
 * above a panel of bulk inputs. ShowGroupSettingsDialog stores the configuration and group count,
 * then hands ResetGroupGrid to ShowOIDialog; ResetGroupGrid builds sixteen fixed columns and fills
 * one row per group through AddRow. The user edits cells directly, where CellValidating checks
 * names, value counts and hit ranges, or fills the bulk inputs and presses Apply, which copies
 * them into the selected rows, or into every row when none is selected. The grid is the only
 * working copy: nothing is written to the configuration until OK runs ApplyCommonSettings and then
 * SaveSettings, which checks every row before it writes group and member fields back.
 */
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Collections;
using ApplicationInstance = PriraTor.Core.Common.ApplicationInstance;
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Configuration.Models;
using PriraTor.Kfis;
using System.Collections.Generic;

namespace PriraTor.Desktop.Dialogs
{
    /// <summary>
    /// Dialog form over FenveTia. The configuration in _kfi is read while rows are built and
    /// written only by SaveSettings. The column order set in ResetGroupGrid is relied on by index
    /// in every other method.
    /// </summary>
    internal class GroupSettings_Form : FenveTia
    {
        /// <summary>
        /// Passes the context and logger on to the base form. InitializeComponent creates only the
        /// fixed controls; the grid columns, rows and cell validation handlers are added later by
        /// ResetGroupGrid.
        /// </summary>
        public GroupSettings_Form(AppContext app_context, ILogger logger) : base(app_context, logger)
        {
            InitializeComponent();
        }
        /// <summary>
        /// Configuration being edited. It is set by ShowGroupSettingsDialog and must be set before
        /// ResetGroupGrid runs, because AddRow reads its groups and fields and SaveSettings writes
        /// into them.
        /// </summary>
        private KfiConfiguration _kfi;
        /// <summary>
        /// Group count passed to ShowGroupSettingsDialog. ResetGroupGrid adds one row for each
        /// index from 0 to this count minus one, and SaveSettings reads Rows[i] as group i over the
        /// same range.
        /// </summary>
        private int _groupIndexes;
        /// <summary>
        /// Re-entry guard for the two mutually exclusive Hide and Show check boxes. Setting one
        /// box's Checked from code raises the other box's handler, and this flag makes that nested
        /// call do nothing.
        /// </summary>
        private bool _changingSettings;
        /// <summary>
        /// Keeps the bulk panel's heading in step with the rule in ApplyCommonSettings: with one or
        /// more rows selected only those rows change, and with none selected every row changes.
        /// </summary>
        private void Group_DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (Group_DataGridView.SelectedRows.Count > 0)
            {
                AdjustAll_GroupBox.Text = "Adjust all selected groups using options below";
            }
            else
            {
                AdjustAll_GroupBox.Text = "Adjust all groups in the grid using options below";
            }
        }
        /// <summary>
        /// Wired to the Hide Zone Rectangles box in InitializeComponent. Any change of that box
        /// clears the Show box, so both can never be checked at once. The flag stops the Show box's
        /// handler from clearing the Hide box in turn.
        /// </summary>
        private void DisplayZoneRectangles_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_changingSettings)
            {
                _changingSettings = true;
                if (ShowZoneRectangles_CheckBox.Checked)
                {
                    ShowZoneRectangles_CheckBox.Checked = false;
                }
                _changingSettings = false;
            }
        }

        /// <summary>
        /// Wired to the Show Zone Rectangles box in InitializeComponent and mirrors the handler
        /// above: a change of the Show box clears the Hide box under the same guard.
        /// </summary>
        private void DoNotDisplayZoneRectangles_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_changingSettings)
            {
                _changingSettings = true;
                if (HideZoneRectangles_CheckBox.Checked)
                {
                    HideZoneRectangles_CheckBox.Checked = false;
                }
                _changingSettings = false;
            }
        }

        /// <summary>
        /// Shows the tooltip text of the focused box in the tips label while the box has focus.
        /// </summary>
        private void ExpectedValue_TextBox_Enter(object sender, EventArgs e)
        {
            UpdateTipsLabel();
        }

        /// <summary>
        /// Clears the tips label once focus leaves the box.
        /// </summary>
        private void ExpectedValue_TextBox_Leave(object sender, EventArgs e)
        {
            ResetTipsLabel();
        }

        /// <summary>
        /// Pending bulk inputs are applied to the grid first, so values typed but never Applied are
        /// still saved. With an empty grid nothing is written and the dialog closes with OK. If
        /// SaveSettings returns false, DialogResult is not set and the dialog stays open so the
        /// user can correct the value it reported.
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            var proceed = true;
            Cursor = Cursors.WaitCursor;
            if (Group_DataGridView.RowCount > 0)
            {
                ApplyCommonSettings();
                proceed = SaveSettings();
            }
            Cursor = Cursors.Default;
            if (proceed)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Changes only the grid cells; the configuration stays untouched until OK. The wait cursor
        /// covers the row loop in ApplyCommonSettings.
        /// </summary>
        private void Apply_Button_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            if (Group_DataGridView.RowCount > 0)
            {
                ApplyCommonSettings();
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Like the other Enter handlers, it shows this box's tooltip as a hint.
        /// </summary>
        private void HitValue_TextBox_Enter(object sender, EventArgs e)
        {
            UpdateTipsLabel();
        }
        /// <summary>
        /// Reads the tooltip of ActiveControl rather than of a given box, so one method serves
        /// every Enter handler. The tooltip strings set in InitializeComponent are therefore also
        /// the hint texts.
        /// </summary>
        private void UpdateTipsLabel()
        {
            Tips_Label.Text = GroupZoneSettings_ToolTip.GetToolTip(ActiveControl);
        }
        /// <summary>
        /// Blanks the hint. The label border was removed in ShowGroupSettingsDialog, so an empty
        /// label shows nothing.
        /// </summary>
        private void ResetTipsLabel()
        {
            Tips_Label.Text = string.Empty;
        }

        private void ValidHits_TextBox_Enter(object sender, EventArgs e)
        {
            UpdateTipsLabel();
        }

        private void MissValue_TextBox_Enter(object sender, EventArgs e)
        {
            UpdateTipsLabel();
        }

        private void ConfirmHits_TextBox_Enter(object sender, EventArgs e)
        {
            UpdateTipsLabel();
        }

        private void NAValue_TextBox_Enter(object sender, EventArgs e)
        {
            UpdateTipsLabel();
        }

        private void NAValue_TextBox_Leave(object sender, EventArgs e)
        {
            ResetTipsLabel();
        }

        private void MissValue_TextBox_Leave(object sender, EventArgs e)
        {
            ResetTipsLabel();
        }

        /// <summary>
        /// Text that Int32Range.TryParse rejects shows a warning built from the box's own tooltip.
        /// Focus() then pulls focus back, so the user cannot move on while the text is invalid, and
        /// the hint stays in place.
        /// </summary>
        private void ConfirmHits_TextBox_Leave(object sender, EventArgs e)
        {
            if (TestConfirmHits(ConfirmHits_TextBox.Text))
            {
                ResetTipsLabel();
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Invalid value entered.\n" + GroupZoneSettings_ToolTip.GetToolTip(ConfirmHits_TextBox), "Invalid entry");
                ConfirmHits_TextBox.Focus();
            }
        }

        private void HitValue_TextBox_Leave(object sender, EventArgs e)
        {
            ResetTipsLabel();
        }

        /// <summary>
        /// Same rule as the Confirm Hits box: a range that TestValidHits rejects shows a warning
        /// and focus goes back to the box.
        /// </summary>
        private void ValidHits_TextBox_Leave(object sender, EventArgs e)
        {
            if (TestValidHits(ValidHits_TextBox.Text))
            {
                ResetTipsLabel();
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Invalid value entered.\n" + GroupZoneSettings_ToolTip.GetToolTip(ValidHits_TextBox), "Invalid entry");
                ValidHits_TextBox.Focus();
            }
        }

        /// <summary>
        /// Clears any error text on the row once the edit of a cell ends.
        /// </summary>
        private void Group_DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            Group_DataGridView.Rows[e.RowIndex].ErrorText = string.Empty;
        }

        /// <summary>
        /// Only logs the row index. It is attached with the other cell handlers in ResetGroupGrid.
        /// </summary>
        private void Group_DataGridView_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            _logger.LogInformation("Cell Validated: " + e.RowIndex);
        }

        /// <summary>
        /// Checks one edited cell by column index, using the column order fixed in ResetGroupGrid.
        /// Setting e.Cancel keeps the grid in edit mode on the rejected text, so the user cannot
        /// leave the cell until it passes. Only user edits reach this method; values set from code,
        /// as in AddRow and ApplyCommonSettings, are not checked here.
        /// </summary>
        private void Group_DataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            var invalid_value = false;
            switch (e.ColumnIndex)
            {
                // The Group Name column must be non-blank and unique across all rows;
                // TestGroupName does the check.
                case 1:
                    _logger.LogInformation("Group Name");
                    if (TestGroupName(e.FormattedValue.ToString()))
                    {
                        ResetTipsLabel();
                    }
                    else
                    {
                        var message = "Invalid value entered.\n" +
                            "The Group Name value must be unique and not blank.";
                        LoggingNotification.LogWarningAndShowUser(message, $"Validation error in Group No {e.RowIndex + 1}");
                        invalid_value = true;
                    }
                    break;
                // Hit Values may not hold more comma-separated entries than the row has members.
                // For example, members "3,4,5" give a count of 3, so "a,b,c,d" (4 entries) is
                // rejected and "a,b" is accepted. An empty members cell splits into one entry, so
                // one value is still allowed.
                case 3:
                    _logger.LogInformation("Hit Values");
                    var count = Group_DataGridView.Rows[e.RowIndex].Cells[2].FormattedValue.ToString().Split(',').Length;
                    if (e.FormattedValue.ToString().Split(',').Length > count)
                    {
                        LoggingNotification.LogWarningAndShowUser($"Number of Hit Values cannot exceed the number of members in the group ({count}).", string.Empty);
                        invalid_value = true;
                    }
                    else
                    {
                        ResetTipsLabel();
                    }
                    break;
                // Same entry-count rule as Hit Values, applied to the Miss Values column.
                case 4:
                    _logger.LogInformation("Miss Values");
                    count = Group_DataGridView.Rows[e.RowIndex].Cells[2].FormattedValue.ToString().Split(',').Length;
                    if (e.FormattedValue.ToString().Split(',').Length > count)
                    {
                        LoggingNotification.LogWarningAndShowUser($"Number of Miss Values cannot exceed the number of members in the group ({count}).", string.Empty);
                        invalid_value = true;
                    }
                    else
                    {
                        ResetTipsLabel();
                    }
                    break;
                // Same entry-count rule as Hit Values, applied to the NA Values column.
                case 5:
                    _logger.LogInformation("NA Values");
                    count = Group_DataGridView.Rows[e.RowIndex].Cells[2].FormattedValue.ToString().Split(',').Length;
                    if (e.FormattedValue.ToString().Split(',').Length > count)
                    {
                        LoggingNotification.LogWarningAndShowUser($"Number of NA Values cannot exceed the number of members in the group ({count}).", string.Empty);
                        invalid_value = true;
                    }
                    else
                    {
                        ResetTipsLabel();
                    }
                    break;
                // Valid Hits must parse as a range list, such as "0-2" or "0,2-4"; TestValidHits
                // decides.
                case 6:
                    _logger.LogInformation("Valid Hits");
                    if (TestValidHits(e.FormattedValue.ToString()))
                    {
                        ResetTipsLabel();
                    }
                    else
                    {
                        var message = "Invalid value entered.\n" +
                            "Enter the number of hits which are valid \n" +
                            "(e.g. '0-2' for 0,1 or 2 hits - '0,2-4' for 0 or 2,3 or 4 hits but not 1 hit).";
                        LoggingNotification.LogWarningAndShowUser(message, $"Validation error in Group No {e.RowIndex + 1}");
                        invalid_value = true;
                    }
                    break;
                // Confirm Hits uses the same range parser as Valid Hits.
                case 7:
                    _logger.LogInformation("Confirm Hits");
                    if (TestConfirmHits(e.FormattedValue.ToString()))
                    {
                        ResetTipsLabel();
                    }
                    else
                    {
                        var message = "Invalid value entered.\n" +
                            "Enter the number of hits which need confirmation before they are marked valid.\n" +
                            " (e.g. '0-2' for 0,1 or 2 hits - '0,2-4' for 0 or 2,3 or 4 hits but not 1 hit)";
                        LoggingNotification.LogWarningAndShowUser(message, $"Validation error in Group No {e.RowIndex + 1}");
                        invalid_value = true;
                    }
                    break;
                // The other columns (group number, members, expected value and the numeric box and
                // fill settings) are not checked while editing. SaveSettings skips numeric entries
                // that do not parse, and the member keeps its current value.
                default:
                    break;
            }
            if (invalid_value)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Entry point. group_count sets how many rows are built and later saved, and each index
        /// below it is read from kfi.OmrGroups. An index that fails there throws inside AddRow,
        /// which logs it and continues. The return value is whatever ShowOIDialog returns; OK sets
        /// DialogResult.OK only after a successful save.
        /// </summary>
        public DialogResult ShowGroupSettingsDialog(IWin32Window owner, KfiConfiguration kfi, int group_count)
        {
            _kfi = kfi;
            _groupIndexes = group_count;
            // Replaces the FixedSingle border set in InitializeComponent, so the empty tips label
            // is not drawn as a box.
            Tips_Label.BorderStyle = BorderStyle.None;
            Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Adjust Group Zone Settings";
            // ResetGroupGrid is handed over as a Func<bool>; it returns false when building the
            // grid throws.
            return ShowOIDialog(owner, new Func<bool>(ResetGroupGrid), null);
        }

        /// <summary>
        /// Rebuilds the grid from scratch. Rows and columns are cleared first, so a second call
        /// does not stack extra columns. The order in which columns are added fixes the indexes
        /// used everywhere: 0 number, 1 name, 2 members, 3 hit, 4 miss, 5 NA, 6 valid hits, 7
        /// confirm hits, 8 expected value, 9 border, 10 width, 11 height, 12 min fill, 13 max fill,
        /// 14 questionable, 15 hide check box.
        /// </summary>
        private bool ResetGroupGrid()
        {
            try
            {
                Group_DataGridView.Rows.Clear();
                Group_DataGridView.Columns.Clear();
                Group_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
                Group_DataGridView.Columns.Add("GroupNo_Column", "Group No");
                // Group No is read-only because SaveSettings pairs each row with its group by
                // position and ResetGroupName copies this number into the name.
                Group_DataGridView.Columns["GroupNo_Column"].ReadOnly = true;
                Group_DataGridView.Columns.Add("GroupName_Column", "Group Name");
                Group_DataGridView.Columns.Add("GroupMembers_Column", "Group Members");
                // Members are shown but not editable here. SaveSettings still parses this cell to
                // choose which fields receive the positional values.
                Group_DataGridView.Columns["GroupMembers_Column"].ReadOnly = true;
                Group_DataGridView.Columns.Add("HitValues_Column", "Hit Values");
                Group_DataGridView.Columns.Add("MissValues_Column", "Miss Values");
                Group_DataGridView.Columns.Add("NAValues_Column", "NA Values");
                Group_DataGridView.Columns.Add("ValidHits_Column", "Valid Hits");
                Group_DataGridView.Columns.Add("ConfirmHits_Column", "Confirm Hits");
                Group_DataGridView.Columns.Add("ExpectedValue_Column", "Expected Value");
                Group_DataGridView.Columns.Add("BorderPercentage_Column", "Border %");

                Group_DataGridView.Columns.Add("BoxWidth_Column", "Box Width");
                Group_DataGridView.Columns.Add("BoxHeight_Column", "Box Height");
                Group_DataGridView.Columns.Add("MinFillPercentage_Column", "Min Fill %");
                Group_DataGridView.Columns.Add("MaxFillPercentage_Column", "Max Fill %");
                Group_DataGridView.Columns.Add("QuestionablePercentage_Column", "Quest %");
                // Three states let the column show Indeterminate when a group's members disagree;
                // see HideZoneFromOperator.
                using (var HideZoneRectangles_Column = new DataGridViewCheckBoxColumn())
                {
                    HideZoneRectangles_Column.Name = "HideZoneRectangles_Column";
                    HideZoneRectangles_Column.HeaderText = "Hide Zone Rectangles";
                    HideZoneRectangles_Column.ThreeState = true;
                    Group_DataGridView.Columns.Add(HideZoneRectangles_Column);
                }
                // Sorting is turned off so row i stays group i, which SaveSettings relies on when
                // it reads Rows[group_index] against OmrGroups[group_index].
                foreach (DataGridViewColumn column in Group_DataGridView.Columns)
                {
                    column.SortMode = DataGridViewColumnSortMode.NotSortable;
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                }
                _logger.LogInformation($"Number of groups: {_groupIndexes}");
                // With at least one group, the grid is hidden and its layout suspended while rows
                // are added, then shown and enabled. With no groups it stays disabled and empty.
                if (_groupIndexes > 0)
                {
                    Group_DataGridView.Visible = false;
                    Group_DataGridView.SuspendLayout();
                    for (var group_index = 0; group_index < _groupIndexes; group_index++)
                    {
                        _logger.LogInformation($"Adding Row: {group_index}");
                        AddRow(group_index);
                    }
                    Group_DataGridView.ResumeLayout();
                    Group_DataGridView.Visible = true;
                    Group_DataGridView.Enabled = true;
                    // Selects the first cell of the first row, which exists because the count is
                    // above zero.
                    Group_DataGridView.Rows[0].Cells[0].Selected = true;
                }
                else
                {
                    Group_DataGridView.Enabled = false;
                }
                _logger.LogInformation("Adding Event Handlers");
                // Cell validation is attached here, not in InitializeComponent. These handlers
                // enforce the per-column rules while the user edits.
                Group_DataGridView.CellEndEdit += new DataGridViewCellEventHandler(Group_DataGridView_CellEndEdit);
                Group_DataGridView.CellValidating += new DataGridViewCellValidatingEventHandler(Group_DataGridView_CellValidating);
                Group_DataGridView.CellValidated += new DataGridViewCellEventHandler(Group_DataGridView_CellValidated);
                _logger.LogInformation("Finished Adding Event Handlers");
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Appends one row for the group at group_index and fills every column from the
        /// configuration. Exceptions are logged and not rethrown, so one failing group leaves its
        /// row in the grid and ResetGroupGrid carries on with the next.
        /// </summary>
        private void AddRow(int group_index)
        {
            try
            {
                // AllowUserToAddRows ends up false, so the grid has no new-row placeholder and
                // RowCount - 1 is the row just added.
                Group_DataGridView.AllowUserToAddRows = true;
                Group_DataGridView.Rows.Add();
                Group_DataGridView.AllowUserToAddRows = false;
                if (Group_DataGridView.RowCount > 0)
                {
                    var current_row = Group_DataGridView.Rows[Group_DataGridView.RowCount - 1];
                    // Every cell starts as an empty string, so the comma concatenations below
                    // build on FormattedValue text starting from "".
                    for (var i = 0; i < current_row.Cells.Count; i++)
                    {
                        current_row.Cells[i].Value = string.Empty;
                    }
                    var current_group = _kfi.OmrGroups[group_index];

                    // The stored number is 1-based: group index 0 shows as 1.
                    current_row.Cells[0].Value = group_index + 1;
                    current_row.Cells[1].Value = _kfi.GroupNameOrDefault(group_index);

                    // Each member number is appended with a leading comma, and its field's hit,
                    // miss and NA values are appended to their cells in the same order, so the
                    // lists line up by position.
                    var members = _kfi.OmrMembersFor(group_index);
                    _logger.LogInformation("Adding Group Members");
                    if (members.Count > 0)
                    {
                        foreach (var field_index in members)
                        {
                            // For members 3, 4 and 5 the cell grows to ",3,4,5"; the leading comma
                            // is stripped after the loop.
                            current_row.Cells[2].Value = $"{current_row.Cells[2].FormattedValue.ToString()},{field_index}";
                            var member_index = field_index - 1;
                            // Member numbers are 1-based; OmrMembersFor leaves out numbers with
                            // no field.
                            if (member_index >= 0)
                            {
                                current_row.Cells[3].Value = $"{current_row.Cells[3].FormattedValue.ToString()},{_kfi.Fields[member_index].HitValue}";
                                current_row.Cells[4].Value = $"{current_row.Cells[4].FormattedValue.ToString()},{_kfi.Fields[member_index].MissValue}";
                                current_row.Cells[5].Value = $"{current_row.Cells[5].FormattedValue.ToString()},{_kfi.Fields[member_index].NAValue}";
                            }
                        }
                    }
                    else
                    {
                        // A group without members still gets its row, with empty member and value
                        // cells, after the user is warned.
                        LoggingNotification.LogWarningAndShowUser($"There were no OMR fields found for group '{current_row.Cells[1].Value}'", "No OMR Fields");
                    }
                    // Drops the single leading comma left by the concatenation: ",3,4,5" becomes
                    // "3,4,5". Cells that never got a value stay empty.
                    current_row.Cells[2].Value = (current_row.Cells[2].FormattedValue.ToString().StartsWith(",") ? current_row.Cells[2].FormattedValue.ToString().Substring(1) : current_row.Cells[2].FormattedValue.ToString());
                    current_row.Cells[3].Value = (current_row.Cells[3].FormattedValue.ToString().StartsWith(",") ? current_row.Cells[3].FormattedValue.ToString().Substring(1) : current_row.Cells[3].FormattedValue.ToString());
                    current_row.Cells[4].Value = (current_row.Cells[4].FormattedValue.ToString().StartsWith(",") ? current_row.Cells[4].FormattedValue.ToString().Substring(1) : current_row.Cells[4].FormattedValue.ToString());
                    current_row.Cells[5].Value = (current_row.Cells[5].FormattedValue.ToString().StartsWith(",") ? current_row.Cells[5].FormattedValue.ToString().Substring(1) : current_row.Cells[5].FormattedValue.ToString());

                    // Valid Hits comes from ValidOmrHits.ValueOrDefault. SaveSettings writes it
                    // back through SetValueOrResetIfDefault on the same type.
                    var valid_hit = new ValidOmrHits(_kfi, current_group, _logger);
                    current_row.Cells[6].Value = valid_hit.ValueOrDefault();
                    // Confirm Hits and Expected Value are group-level strings, shown as they are
                    // stored.
                    current_row.Cells[7].Value = current_group.ConfirmHits;
                    current_row.Cells[8].Value = current_group.ExpectedGroupAnswer;
                    // Fills columns 9 to 14 from the members' own settings.
                    AddGroupMemberSettings(current_row, current_group);
                    // Column 15 receives a three-state check box cell holding the combined state
                    // from HideZoneFromOperator. SaveSettings and ApplyCommonSettings cast this
                    // cell to DataGridViewCheckBoxCell.
                    using (var HideZoneRectangles_Cell = new DataGridViewCheckBoxCell(true))
                    {
                        HideZoneRectangles_Cell.ThreeState = true;
                        HideZoneRectangles_Cell.Value = HideZoneFromOperator(current_group);
                        current_row.Cells[15] = HideZoneRectangles_Cell;
                    }
                }
                else
                {
                    _logger.LogWarning("No groups found.");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
            }
        }

        /// <summary>
        /// For each numeric member setting, shows one value when all members agree and a comma list
        /// in member order when they differ. Example: borders 10, 10, 10 give "10", while widths
        /// 20, 24, 20 give "20,24,20". SaveSettings reads a single value as applying to every
        /// member and a list by position. With no usable members the lists are empty,
        /// Distinct().Count() is 0, and Join writes an empty string.
        /// </summary>
        private void AddGroupMemberSettings(DataGridViewRow current_row, KfiOmrGroupConfiguration current_group)
        {
            var borders = new List<decimal>();
            var boxwidths = new List<int>();
            var boxheights = new List<int>();
            var minfills = new List<decimal>();
            var maxfills = new List<decimal>();
            var questfills = new List<decimal>();
            foreach (var field_index in current_group.Members ?? new List<int>())
            {
                // Member numbers are 1-based; numbers outside the field list are skipped, so these
                // lists can be shorter than the members cell.
                if (field_index < 1 || field_index > _kfi.Fields.Count) continue;
                var member = _kfi.Fields[field_index - 1];
                borders.Add(member.ZoneOmrBorderPercentage);
                boxwidths.Add(member.Rectangle.Width);
                boxheights.Add(member.Rectangle.Height);
                minfills.Add(member.HitFillMinimumPercentage);
                maxfills.Add(member.HitFillMaximumPercentage);
                questfills.Add(member.HitFillQuestionablePercentage);
            }
            if (borders.Distinct().Count() == 1)
            {
                current_row.Cells[9].Value = borders[0];
            }
            else
            {
                current_row.Cells[9].Value = string.Join<decimal>(",", borders);
            }
            if (boxwidths.Distinct().Count() == 1)
            {
                current_row.Cells[10].Value = boxwidths[0];
            }
            else
            {
                current_row.Cells[10].Value = string.Join<int>(",", boxwidths);
            }
            if (boxheights.Distinct().Count() == 1)
            {
                current_row.Cells[11].Value = boxheights[0];
            }
            else
            {
                current_row.Cells[11].Value = string.Join<int>(",", boxheights);
            }
            if (minfills.Distinct().Count() == 1)
            {
                current_row.Cells[12].Value = minfills[0];
            }
            else
            {
                current_row.Cells[12].Value = string.Join<decimal>(",", minfills);
            }
            if (maxfills.Distinct().Count() == 1)
            {
                current_row.Cells[13].Value = maxfills[0];
            }
            else
            {
                current_row.Cells[13].Value = string.Join<decimal>(",", maxfills);
            }
            if (questfills.Distinct().Count() == 1)
            {
                current_row.Cells[14].Value = questfills[0];
            }
            else
            {
                current_row.Cells[14].Value = string.Join<decimal>(",", questfills);
            }
        }
        /// <summary>
        /// Combines the members' hide flags into one check state: Checked when every usable member
        /// hides its zone, Unchecked when every one shows it, and Indeterminate when they are mixed
        /// or no member number is in range. The loop stops as soon as both kinds are found, since
        /// the answer can no longer change.
        /// </summary>
        private CheckState HideZoneFromOperator(KfiOmrGroupConfiguration current_group)
        {
            var hide_field_found = false;
            var show_field_found = false;
            foreach (var field_index in current_group.Members ?? new List<int>())
            {
                if (field_index < 1 || field_index > _kfi.Fields.Count) continue;
                var member = _kfi.Fields[field_index - 1];
                if (member.HideZoneFromOperator)
                {
                    hide_field_found = true;
                }
                else
                {
                    show_field_found = true;
                }
                if (hide_field_found && show_field_found)
                {
                    break;
                }
            }
            if (hide_field_found && !show_field_found)
            {
                return CheckState.Checked;
            }
            else if (!hide_field_found && show_field_found)
            {
                return CheckState.Unchecked;
            }
            else
            {
                return CheckState.Indeterminate;
            }
        }
        /// <summary>
        /// Two passes. The first checks Valid Hits and Confirm Hits on every row and writes
        /// nothing; the second writes the group values and then each member's fields. Returns true
        /// when all groups were written and false when a check failed or a member number was out of
        /// range.
        /// </summary>
        private bool SaveSettings()
        {
            _logger.LogInformation("Testing settings before save");
            var proceed = true;
            // TestConfirmHits runs before the && so both tests are called and logged for a row.
            // The loop stops at the first row that fails, and the message after the write pass
            // reports it.
            for (var group_index = 0; group_index < _groupIndexes; group_index++)
            {
                var current_row = Group_DataGridView.Rows[group_index];
                proceed = TestValidHits(current_row.Cells[6].FormattedValue.ToString());
                proceed = TestConfirmHits(current_row.Cells[7].FormattedValue.ToString()) && proceed;
                if (!proceed)
                {
                    break;
                }
            }
            if (proceed)
            {
                _logger.LogInformation("Saving Group Settings");
                for (var group_index = 0; group_index < _groupIndexes; group_index++)
                {
                    var current_row = Group_DataGridView.Rows[group_index];
                    // Spaces are removed and entries that are not integers are dropped: "3, 4, x"
                    // gives [3, 4]. An empty cell gives an empty array, so that group's members
                    // are left unchanged.
                    var members = (string.IsNullOrEmpty(current_row.Cells[2].FormattedValue.ToString()) ? string.Empty : current_row.Cells[2].FormattedValue.ToString())
                        .Replace(" ", string.Empty)
                        .Split(',')
                        .Where(v => int.TryParse(v, out int i)).Select(v => int.Parse(v))
                        .ToArray();
                    var group_name = string.IsNullOrEmpty(current_row.Cells[1].FormattedValue.ToString()) ? string.Empty : current_row.Cells[1].FormattedValue.ToString();
                    var valid_hits = string.IsNullOrEmpty(current_row.Cells[6].FormattedValue.ToString()) ? string.Empty : current_row.Cells[6].FormattedValue.ToString();
                    var confirm_hits = string.IsNullOrEmpty(current_row.Cells[7].FormattedValue.ToString()) ? string.Empty : current_row.Cells[7].FormattedValue.ToString();
                    var expected_value = string.IsNullOrEmpty(current_row.Cells[8].FormattedValue.ToString()) ? string.Empty : current_row.Cells[8].FormattedValue.ToString();
                    // Group-level values are written before the member loop, so they stay written
                    // even if a later member number is rejected.
                    _kfi.UpdateGroupName(group_index, group_name);
                    // Valid Hits goes back through ValidOmrHits, the same type AddRow used to read
                    // it.
                    new ValidOmrHits(_kfi, _kfi.OmrGroups[group_index], _logger).SetValueOrResetIfDefault(valid_hits);
                    _kfi.OmrGroups[group_index].ConfirmHits = confirm_hits;
                    _kfi.OmrGroups[group_index].ExpectedGroupAnswer = expected_value;
                    var hit_values = string.IsNullOrEmpty(current_row.Cells[3].FormattedValue.ToString()) ? string.Empty : current_row.Cells[3].FormattedValue.ToString();
                    var miss_values = string.IsNullOrEmpty(current_row.Cells[4].FormattedValue.ToString()) ? string.Empty : current_row.Cells[4].FormattedValue.ToString();
                    var na_values = string.IsNullOrEmpty(current_row.Cells[5].FormattedValue.ToString()) ? string.Empty : current_row.Cells[5].FormattedValue.ToString();
                    // Hit, miss and NA values are matched to members by position. For members [3,
                    // 4, 5] and hits "a,b", field 3 gets "a", field 4 gets "b" and field 5 gets an
                    // empty string.
                    string[] hits = hit_values.Split(',');
                    string[] misses = miss_values.Split(',');
                    string[] nas = na_values.Split(',');
                    var hide_zone_rectangles = (DataGridViewCheckBoxCell)current_row.Cells[15];
                    if (members != null)
                    {
                        var borders = current_row.Cells[9].FormattedValue.ToString().Split(',');
                        var boxwidths = current_row.Cells[10].FormattedValue.ToString().Split(',');
                        var boxheights = current_row.Cells[11].FormattedValue.ToString().Split(',');
                        var minfills = current_row.Cells[12].FormattedValue.ToString().Split(',');
                        var maxfills = current_row.Cells[13].FormattedValue.ToString().Split(',');
                        var questfills = current_row.Cells[14].FormattedValue.ToString().Split(',');

                        for (var member_index = 0; member_index < members.Length; member_index++)
                        {
                            // An out-of-range member number ends the save at once with false.
                            // Groups and members handled before it keep the values already
                            // written, and OK leaves the dialog open.
                            var field_index = members[member_index] - 1;
                            KfiFieldConfiguration current_member = null;
                            if (field_index >= 0 && field_index < _kfi.Fields.Count)
                            {
                                current_member = _kfi.Fields[field_index];
                            }
                            else
                            {
                                LoggingNotification.LogWarningAndShowUser($"Invalid group member number entered ({field_index + 1})", "Invalid Field");
                                return false;
                            }
                            // Unlike the numeric settings below, a position missing from these
                            // lists sets the value to empty rather than leaving it as it was.
                            current_member.HitValue = (member_index < hits.Length ? hits[member_index] : string.Empty);
                            current_member.MissValue = (member_index < misses.Length ? misses[member_index] : string.Empty);
                            current_member.NAValue = (member_index < nas.Length ? nas[member_index] : string.Empty);
                            // A single value in the cell applies to every member; a comma list is
                            // read by position. Members beyond the end of a shorter list keep
                            // their value.
                            var temp_index = borders.Length > 1 ? member_index : 0;
                            if (temp_index < borders.Length && int.TryParse(borders[temp_index], out int new_border))
                            {
                                current_member.ZoneOmrBorderPercentage = new_border;
                            }
                            temp_index = boxwidths.Length > 1 ? member_index : 0;
                            // Negative widths are ignored; zero is accepted. When the width really
                            // changes, the box is moved so its centre stays put. Example: ZoneLeft
                            // 100 and old width 20 give centre 110. New width 16 gives left 102
                            // and width 16. New width 15 gives left 110 - 7 = 103 and width 16, so
                            // an odd width is stored one larger.
                            if (temp_index < boxwidths.Length && int.TryParse(boxwidths[temp_index], out int new_width) && new_width >= 0)
                            {
                                var old_rectangle = current_member.Rectangle;
                                // Adjust to preserve centre
                                int hit_centre_x = (int)(current_member.ZoneLeft + (old_rectangle.Width / 2f));
                                if (old_rectangle.Width != new_width)
                                {
                                    int new_hit_left = hit_centre_x - (new_width / 2);
                                    if (new_width % 2 == 0)
                                    {
                                        current_member.Rectangle = new Rectangle(new_hit_left, old_rectangle.Top, new_width, old_rectangle.Height);
                                    }
                                    else
                                    {
                                        current_member.Rectangle = new Rectangle(new_hit_left, old_rectangle.Top, new_width + 1, old_rectangle.Height);
                                    }
                                }
                            }
                            temp_index = boxheights.Length > 1 ? member_index : 0;
                            // Height follows the same centre rule, based on ZoneTop. The rectangle
                            // is read again first, so a width change made just above is kept in
                            // Left and Width. Example: ZoneTop 50 and old height 30 give centre
                            // 65; new height 21 gives top 55 and height 22.
                            if (temp_index < boxheights.Length && int.TryParse(boxheights[temp_index], out int new_height) && new_height >= 0)
                            {
                                var old_rectangle = current_member.Rectangle;
                                // Adjust to preserve centre
                                int hit_centre_y = (int)(current_member.ZoneTop + (old_rectangle.Height / 2f));
                                if (old_rectangle.Height != new_height)
                                {
                                    int new_hit_top = hit_centre_y - (new_height / 2);
                                    if (new_height % 2 == 0)
                                    {
                                        current_member.Rectangle = new Rectangle(old_rectangle.Left, new_hit_top, old_rectangle.Width, new_height);
                                    }
                                    else
                                    {
                                        current_member.Rectangle = new Rectangle(old_rectangle.Left, new_hit_top, old_rectangle.Width, new_height + 1);
                                    }
                                }
                            }
                            temp_index = minfills.Length > 1 ? member_index : 0;
                            // Fill percentages parse as decimals and are stored without any range
                            // check against each other.
                            if (temp_index < minfills.Length && decimal.TryParse(minfills[temp_index], out decimal new_minfill))
                            {
                                current_member.HitFillMinimumPercentage = new_minfill;
                            }
                            temp_index = maxfills.Length > 1 ? member_index : 0;
                            if (temp_index < maxfills.Length && decimal.TryParse(maxfills[temp_index], out decimal new_maxfill))
                            {
                                current_member.HitFillMaximumPercentage = new_maxfill;
                            }
                            temp_index = questfills.Length > 1 ? member_index : 0;
                            if (temp_index < questfills.Length && decimal.TryParse(questfills[temp_index], out decimal new_questfill))
                            {
                                current_member.HitFillQuestionablePercentage = new_questfill;
                            }
                            // Null or Indeterminate leaves each member's own hide flag as it is;
                            // only a definite Checked or Unchecked overrides every member in the
                            // group.
                            if (hide_zone_rectangles.Value != null && (CheckState)hide_zone_rectangles.Value != CheckState.Indeterminate)
                            {
                                current_member.HideZoneFromOperator = (CheckState)hide_zone_rectangles.Value == CheckState.Checked;
                            }
                        }
                    }
                }
                return true;
            }
            // Reached only when the check pass failed; nothing has been written at this point.
            LoggingNotification.LogWarningAndShowUser("Unable to save: An invalid value has been entered", "Invalid value");
            return false;
        }

        /// <summary>
        /// Copies each non-empty bulk input into the target rows: the selected rows, or every row
        /// when none is selected. The keywords ERASE, NUMBERS and ALPHABETS match only in exact
        /// upper case, since == compares ordinally. Any other text is copied in as typed. Only grid
        /// cells change here.
        /// </summary>
        private void ApplyCommonSettings()
        {
            // Character code of 'a', the starting value for ALPHABETS. Values wrap back to it
            // after 25 steps, that is after 'z'.
            var hit_alpha = Convert.ToInt32('a');
            var hit_value = 1;
            var miss_base = 1;
            var hit_group_number = string.Empty;
            var miss_group_number = string.Empty;
            // Seeds the counters for ALPHABETS. The first row processed resets them anyway,
            // because its group number never equals the empty starting marker.
            if (HitValue_TextBox.Text == "ALPHABETS")
            {
                hit_value = hit_alpha;
            }
            if (MissValue_TextBox.Text == "ALPHABETS")
            {
                miss_base = hit_alpha;
            }
            for (var row = 0; row < Group_DataGridView.RowCount; row++)
            {
                var current_row = Group_DataGridView.Rows[row];
                // With no selection every row qualifies; otherwise only the selected rows do.
                if (Group_DataGridView.SelectedRows.Count == 0 || Group_DataGridView.Rows[row].Selected)
                {
                    // The number of members sets how many values are generated. An empty members
                    // cell still counts as one.
                    var members = current_row.Cells[2].FormattedValue.ToString().Split(',');
                    if (!string.IsNullOrEmpty(ValidHits_TextBox.Text))
                    {
                        current_row.Cells[6].Value = ValidHits_TextBox.Text;
                    }
                    if (!string.IsNullOrEmpty(ConfirmHits_TextBox.Text))
                    {
                        current_row.Cells[7].Value = ConfirmHits_TextBox.Text;
                    }
                    if (!string.IsNullOrEmpty(HitValue_TextBox.Text))
                    {
                        // The cell is emptied before each mode refills it, so no earlier values
                        // survive.
                        current_row.Cells[3].Value = string.Empty;
                        // ERASE leaves the cell empty: the commas added once per member are all
                        // removed again.
                        if (HitValue_TextBox.Text == "ERASE")
                        {
                            for (var i = 0; i < members.Length; i++)
                            {
                                current_row.Cells[3].Value = $"{current_row.Cells[3].Value?.ToString()},";
                            }
                            current_row.Cells[3].Value = current_row.Cells[3].FormattedValue.ToString().Replace(",", string.Empty);
                        }
                        else if (HitValue_TextBox.Text == "NUMBERS")
                        {
                            // Each row has its own group number, so numbering restarts at 1 on
                            // every row rather than running on across groups.
                            if (current_row.Cells[0].FormattedValue.ToString() != hit_group_number)
                            {
                                hit_group_number = current_row.Cells[0].FormattedValue.ToString();
                                hit_value = 1;
                            }
                            for (var i = 0; i < members.Length; i++)
                            {
                                // A leading comma is added for each value, then the leading comma
                                // is removed. Three members give "1,2,3", which the save splits
                                // by position.
                                current_row.Cells[3].Value = $"{current_row.Cells[3].Value?.ToString()},{hit_value}";
                                hit_value++;
                            }
                            current_row.Cells[3].Value = current_row.Cells[3].FormattedValue.ToString().TrimStart(',');
                        }
                        else if (HitValue_TextBox.Text == "ALPHABETS")
                        {
                            // Letters restart at 'a' on every row, as numbers restart at 1.
                            if (current_row.Cells[0].FormattedValue.ToString() != hit_group_number)
                            {
                                hit_group_number = current_row.Cells[0].FormattedValue.ToString();
                                hit_value = hit_alpha;
                            }
                            for (var i = 0; i < members.Length; i++)
                            {
                                current_row.Cells[3].Value = $"{current_row.Cells[3].Value?.ToString()},{Convert.ToChar(hit_value).ToString()}";
                                hit_value++;
                                // Wraps after 'z'. A group with 28 members gets a through z, then
                                // a and b.
                                if (hit_value > hit_alpha + 25)
                                {
                                    hit_value = hit_alpha;
                                }
                            }
                            current_row.Cells[3].Value = current_row.Cells[3].FormattedValue.ToString().TrimStart(',');
                        }
                        else
                        {
                            // The text is stored as one value. SaveSettings then gives it to the
                            // first member only and empties the others' hit values: "Y" on a
                            // three-member group saves "Y", "", "".
                            current_row.Cells[3].Value = HitValue_TextBox.Text;
                        }
                    }
                    // Miss Values follows the same modes as Hit Values, with its own counter and
                    // group marker so the two sequences do not affect each other.
                    if (!string.IsNullOrEmpty(MissValue_TextBox.Text))
                    {
                        current_row.Cells[4].Value = string.Empty;
                        if (MissValue_TextBox.Text == "ERASE")
                        {
                            for (var i = 0; i < members.Length; i++)
                            {
                                current_row.Cells[4].Value = $"{current_row.Cells[4].Value?.ToString()},";
                            }
                            current_row.Cells[4].Value = current_row.Cells[4].FormattedValue.ToString().Replace(",", string.Empty);
                        }
                        else if (MissValue_TextBox.Text == "NUMBERS")
                        {
                            // Restarts at 1 on each row, as for hits.
                            if (current_row.Cells[0].FormattedValue.ToString() != miss_group_number)
                            {
                                miss_group_number = current_row.Cells[0].FormattedValue.ToString();
                                miss_base = 1;
                            }
                            for (var i = 0; i < members.Length; i++)
                            {
                                current_row.Cells[4].Value = $"{current_row.Cells[4].Value?.ToString()},{miss_base}";
                                miss_base++;
                            }
                            current_row.Cells[4].Value = current_row.Cells[4].FormattedValue.ToString().TrimStart(',');
                        }
                        else if (MissValue_TextBox.Text == "ALPHABETS")
                        {
                            if (current_row.Cells[0].FormattedValue.ToString() != miss_group_number)
                            {
                                miss_group_number = current_row.Cells[0].FormattedValue.ToString();
                                miss_base = hit_alpha;
                            }
                            for (var i = 0; i < members.Length; i++)
                            {
                                current_row.Cells[4].Value = $"{current_row.Cells[4].Value?.ToString()},{Convert.ToChar(miss_base).ToString()}";
                                miss_base++;
                                // Same wrap after 'z' as for hit letters.
                                if (miss_base > hit_alpha + 25)
                                {
                                    miss_base = hit_alpha;
                                }
                            }
                            current_row.Cells[4].Value = current_row.Cells[4].FormattedValue.ToString().TrimStart(',');
                        }
                        else
                        {
                            // Like a plain hit value, this reaches only the first member when
                            // saved; the other members get empty miss values.
                            current_row.Cells[4].Value = MissValue_TextBox.Text;
                        }
                    }
                    // NA values support only ERASE or text copied as typed; there is no generated
                    // sequence.
                    if (!string.IsNullOrEmpty(NAValue_TextBox.Text))
                    {
                        current_row.Cells[5].Value = string.Empty;
                        if (NAValue_TextBox.Text == "ERASE")
                        {
                            for (var i = 0; i < members.Length; i++)
                            {
                                current_row.Cells[5].Value = $"{current_row.Cells[5].Value?.ToString()},";
                            }
                            current_row.Cells[5].Value = current_row.Cells[5].FormattedValue.ToString().Replace(",", string.Empty);
                        }
                        else
                        {
                            current_row.Cells[5].Value = NAValue_TextBox.Text;
                        }
                    }
                    // Expected Value is one group-level string, not a per-member list; ERASE
                    // empties it and other text replaces it.
                    if (!string.IsNullOrEmpty(ExpectedValue_TextBox.Text))
                    {
                        current_row.Cells[8].Value = string.Empty;
                        if (ExpectedValue_TextBox.Text == "ERASE")
                        {
                            for (var i = 0; i < members.Length; i++)
                            {
                                current_row.Cells[8].Value = $"{current_row.Cells[8].Value?.ToString()},";
                            }
                            current_row.Cells[8].Value = current_row.Cells[8].FormattedValue.ToString().Replace(",", string.Empty);
                        }
                        else
                        {
                            current_row.Cells[8].Value = ExpectedValue_TextBox.Text;
                        }
                    }
                    // Every comma-separated entry is replaced by the input, so the count is kept.
                    // "10,12,15" with input 20 becomes "20,20,20", and a single "10" becomes "20".
                    // SaveSettings reads either form so that each member gets 20.
                    if (!string.IsNullOrEmpty(BorderPercentage_TextBox.Text))
                    {
                        var borders = current_row.Cells[9].FormattedValue.ToString().Split(',');
                        if (borders == null || borders.Length == 0)
                        {
                            current_row.Cells[9].Value = BorderPercentage_TextBox.Text;
                        }
                        else
                        {
                            for (var i = 0; i < borders.Length; i++)
                            {
                                borders[i] = BorderPercentage_TextBox.Text;
                            }
                            current_row.Cells[9].Value = String.Join(",", borders);
                        }
                        borders = null;
                    }
                    // Width entries are replaced the same way; SaveSettings then resizes each box
                    // around its centre.
                    if (!string.IsNullOrEmpty(BoxWidth_TextBox.Text))
                    {
                        var boxwidths = current_row.Cells[10].FormattedValue.ToString().Split(',');
                        if (boxwidths == null || boxwidths.Length == 0)
                        {
                            current_row.Cells[10].Value = BoxWidth_TextBox.Text;
                        }
                        else
                        {
                            for (var i = 0; i < boxwidths.Length; i++)
                            {
                                boxwidths[i] = BoxWidth_TextBox.Text;
                            }
                            current_row.Cells[10].Value = String.Join(",", boxwidths);
                        }
                        boxwidths = null;
                    }
                    // Height entries are replaced the same way as width.
                    if (!string.IsNullOrEmpty(BoxHeight_TextBox.Text))
                    {
                        var boxheights = current_row.Cells[11].FormattedValue.ToString().Split(',');
                        if (boxheights == null || boxheights.Length == 0)
                        {
                            current_row.Cells[11].Value = BoxHeight_TextBox.Text;
                        }
                        else
                        {
                            for (var i = 0; i < boxheights.Length; i++)
                            {
                                boxheights[i] = BoxHeight_TextBox.Text;
                            }
                            current_row.Cells[11].Value = String.Join(",", boxheights);
                        }
                        boxheights = null;
                    }
                    // Minimum fill entries are replaced the same way, one per existing entry.
                    if (!string.IsNullOrEmpty(MinFillPercentage_TextBox.Text))
                    {
                        var minfills = current_row.Cells[12].FormattedValue.ToString().Split(',');
                        if (minfills == null || minfills.Length == 0)
                        {
                            current_row.Cells[12].Value = MinFillPercentage_TextBox.Text;
                        }
                        else
                        {
                            for (var i = 0; i < minfills.Length; i++)
                            {
                                minfills[i] = MinFillPercentage_TextBox.Text;
                            }
                            current_row.Cells[12].Value = String.Join(",", minfills);
                        }
                        minfills = null;
                    }
                    // Maximum fill entries are replaced the same way.
                    if (!string.IsNullOrEmpty(MaxFillPercentage_TextBox.Text))
                    {
                        var maxfills = current_row.Cells[13].FormattedValue.ToString().Split(',');
                        if (maxfills == null || maxfills.Length == 0)
                        {
                            current_row.Cells[13].Value = MaxFillPercentage_TextBox.Text;
                        }
                        else
                        {
                            for (var i = 0; i < maxfills.Length; i++)
                            {
                                maxfills[i] = MaxFillPercentage_TextBox.Text;
                            }
                            current_row.Cells[13].Value = String.Join(",", maxfills);
                        }
                        maxfills = null;
                    }
                    // Questionable fill entries are replaced the same way.
                    if (!string.IsNullOrEmpty(QuestionableFillPercentage_TextBox.Text))
                    {
                        var questfills = current_row.Cells[14].FormattedValue.ToString().Split(',');
                        if (questfills == null || questfills.Length == 0)
                        {
                            current_row.Cells[14].Value = QuestionableFillPercentage_TextBox.Text;
                        }
                        else
                        {
                            for (var i = 0; i < questfills.Length; i++)
                            {
                                questfills[i] = QuestionableFillPercentage_TextBox.Text;
                            }
                            current_row.Cells[14].Value = String.Join(",", questfills);
                        }
                        questfills = null;
                    }
                    // Hide sets the row to Checked and Show to Unchecked. With neither box ticked,
                    // the row's current state, Indeterminate included, is left as it is.
                    var hide_zone_rectangles = (DataGridViewCheckBoxCell)current_row.Cells[15];
                    if (HideZoneRectangles_CheckBox.Checked)
                    {
                        hide_zone_rectangles.Value = CheckState.Checked;
                    }
                    else if (ShowZoneRectangles_CheckBox.Checked)
                    {
                        hide_zone_rectangles.Value = CheckState.Unchecked;
                    }
                    // The name becomes the group number text from column 0. Like every write in
                    // this method, it is set from code and so does not pass through
                    // CellValidating.
                    if (ResetGroupName_CheckBox.Checked)
                    {
                        current_row.Cells[1].Value = current_row.Cells[0].FormattedValue;
                    }
                }
            }
            // All bulk inputs are cleared after applying, so a second Apply (or OK) does not
            // repeat them on another selection.
            HitValue_TextBox.Text = string.Empty;
            MissValue_TextBox.Text = string.Empty;
            NAValue_TextBox.Text = string.Empty;
            ExpectedValue_TextBox.Text = string.Empty;
            ValidHits_TextBox.Text = string.Empty;
            ConfirmHits_TextBox.Text = string.Empty;
            BorderPercentage_TextBox.Text = string.Empty;
            BoxWidth_TextBox.Text = string.Empty;
            BoxHeight_TextBox.Text = string.Empty;
            MinFillPercentage_TextBox.Text = string.Empty;
            MaxFillPercentage_TextBox.Text = string.Empty;
            QuestionableFillPercentage_TextBox.Text = string.Empty;
            HideZoneRectangles_CheckBox.Checked = false;
            ShowZoneRectangles_CheckBox.Checked = false;
            ResetGroupName_CheckBox.Checked = false;
        }

        /// <summary>
        /// A range list is valid when Int32Range.TryParse returns a non-null result. The same check
        /// is used by the text box Leave handler, grid cell validation and SaveSettings.
        /// </summary>
        private bool TestValidHits(string string_value)
        {
            _logger.LogInformation("Testing Valid Hits");
            var result = Int32Range.TryParse(string_value);
            return result != null;
        }

        /// <summary>
        /// Same parser and rule as TestValidHits; the two are kept apart only for their log line.
        /// </summary>
        private bool TestConfirmHits(string string_value)
        {
            _logger.LogInformation("Testing Confirm Hits");
            var result = Int32Range.TryParse(string_value);
            return result != null;
        }

        /// <summary>
        /// Rejects a blank name and any name equal to another row's name. Any exception during the
        /// scan counts as invalid.
        /// </summary>
        private bool TestGroupName(string string_value)
        {
            try
            {
                if (!string.IsNullOrEmpty(string_value))
                {
                    foreach (DataGridViewRow row in Group_DataGridView.Rows)
                    {
                        var cell = row.Cells[1];
                        // The cell found in SelectedCells[0] is skipped, so the name being checked
                        // is not compared with itself.
                        if (cell != Group_DataGridView.SelectedCells[0])
                        {
                            if (cell.FormattedValue.ToString() == string_value)
                            {
                                _logger.LogInformation("Duplicate Found");
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    return false;    // shouldn't be blank
                }
                return true;    // must be a unique entry
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                return false;
            }
        }
#region Form Designer generated code
        /// <summary>
        /// Holds the tooltip component; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox AdjustSettings_GroupBox;
        private System.Windows.Forms.GroupBox AdjustAll_GroupBox;
        private System.Windows.Forms.CheckBox ResetGroupName_CheckBox;
        private System.Windows.Forms.Button Apply_Button;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.TextBox NAValue_TextBox;
        private System.Windows.Forms.Label NAValue_Label;
        private System.Windows.Forms.TextBox ConfirmHits_TextBox;
        private System.Windows.Forms.Label ConfirmHits_Label;
        private System.Windows.Forms.TextBox MissValue_TextBox;
        private System.Windows.Forms.Label MissValue_Label;
        private System.Windows.Forms.TextBox ValidHits_TextBox;
        private System.Windows.Forms.Label ValidHits_Label;
        private System.Windows.Forms.TextBox HitValue_TextBox;
        private System.Windows.Forms.Label HitValue_Label;
        /// <summary>
        /// The grid edits on entry and cannot add or delete rows, so its row count stays equal to
        /// the group count that SaveSettings walks.
        /// </summary>
        private System.Windows.Forms.DataGridView Group_DataGridView;
        /// <summary>
        /// Its texts serve three uses: hover tips, the tips label through UpdateTipsLabel, and the
        /// body of the validation warnings for the range boxes.
        /// </summary>
        private System.Windows.Forms.ToolTip GroupZoneSettings_ToolTip;
        private System.Windows.Forms.TableLayoutPanel AdjustGroups_TableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
        private System.Windows.Forms.TextBox ExpectedValue_TextBox;
        private System.Windows.Forms.Label ExpectedValue_Label;
        private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
        private System.Windows.Forms.Label Tips_Label;
        private System.Windows.Forms.TextBox MinFillPercentage_TextBox;
        private System.Windows.Forms.Label MinFillPercentage_Label;
        /// <summary>
        /// Exclusive with the Hide box through the _changingSettings guard; when checked, Apply
        /// sets every target row's column 15 to Unchecked.
        /// </summary>
        private System.Windows.Forms.CheckBox ShowZoneRectangles_CheckBox;
        /// <summary>
        /// When checked, Apply sets every target row's column 15 to Checked; it wins over the Show
        /// box if both were somehow set.
        /// </summary>
        private System.Windows.Forms.CheckBox HideZoneRectangles_CheckBox;
        private System.Windows.Forms.TextBox QuestionableFillPercentage_TextBox;
        private System.Windows.Forms.TextBox MaxFillPercentage_TextBox;
        private System.Windows.Forms.TextBox BorderPercentage_TextBox;
        private System.Windows.Forms.TextBox BoxHeight_TextBox;
        private System.Windows.Forms.TextBox BoxWidth_TextBox;
        private System.Windows.Forms.Label BoxWidth_Label;
        private System.Windows.Forms.Label BoxHeight_Label;
        private System.Windows.Forms.Label BorderPercentage_Label;
        private System.Windows.Forms.Label MaxFillPercentage_Label;
        private System.Windows.Forms.Label QuestionableFillPercentage_Label;
        /// <summary>
        /// Disposes the component container, which holds the tooltip, and then lets the base form
        /// dispose itself and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the fixed layout: the grid box on top, the bulk panel of six columns and seven
        /// rows in the middle, and the OK and Cancel buttons at the bottom, laid out right to left.
        /// It wires selection, Enter and Leave hints, the two exclusive check boxes, and the Apply
        /// and OK clicks. Cancel closes the dialog through its DialogResult without any handler.
        /// Grid columns and cell validation are not set up here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            AdjustSettings_GroupBox = new System.Windows.Forms.GroupBox();
            Group_DataGridView = new System.Windows.Forms.DataGridView();
            AdjustAll_GroupBox = new System.Windows.Forms.GroupBox();
            AdjustGroups_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            QuestionableFillPercentage_TextBox = new System.Windows.Forms.TextBox();
            MaxFillPercentage_TextBox = new System.Windows.Forms.TextBox();
            BoxHeight_TextBox = new System.Windows.Forms.TextBox();
            BoxWidth_TextBox = new System.Windows.Forms.TextBox();
            ExpectedValue_TextBox = new System.Windows.Forms.TextBox();
            HitValue_Label = new System.Windows.Forms.Label();
            ConfirmHits_TextBox = new System.Windows.Forms.TextBox();
            ResetGroupName_CheckBox = new System.Windows.Forms.CheckBox();
            NAValue_TextBox = new System.Windows.Forms.TextBox();
            ConfirmHits_Label = new System.Windows.Forms.Label();
            HitValue_TextBox = new System.Windows.Forms.TextBox();
            ValidHits_TextBox = new System.Windows.Forms.TextBox();
            NAValue_Label = new System.Windows.Forms.Label();
            ValidHits_Label = new System.Windows.Forms.Label();
            MissValue_Label = new System.Windows.Forms.Label();
            MissValue_TextBox = new System.Windows.Forms.TextBox();
            ExpectedValue_Label = new System.Windows.Forms.Label();
            Tips_Label = new System.Windows.Forms.Label();
            ShowZoneRectangles_CheckBox = new System.Windows.Forms.CheckBox();
            HideZoneRectangles_CheckBox = new System.Windows.Forms.CheckBox();
            Apply_Button = new System.Windows.Forms.Button();
            BoxWidth_Label = new System.Windows.Forms.Label();
            BoxHeight_Label = new System.Windows.Forms.Label();
            MaxFillPercentage_Label = new System.Windows.Forms.Label();
            QuestionableFillPercentage_Label = new System.Windows.Forms.Label();
            BorderPercentage_Label = new System.Windows.Forms.Label();
            MinFillPercentage_Label = new System.Windows.Forms.Label();
            BorderPercentage_TextBox = new System.Windows.Forms.TextBox();
            MinFillPercentage_TextBox = new System.Windows.Forms.TextBox();
            Cancel_Button = new System.Windows.Forms.Button();
            OK_Button = new System.Windows.Forms.Button();
            GroupZoneSettings_ToolTip = new System.Windows.Forms.ToolTip(components);
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            AdjustSettings_GroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(Group_DataGridView)).BeginInit();
            AdjustAll_GroupBox.SuspendLayout();
            AdjustGroups_TableLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // AdjustSettings_GroupBox
            // 
            AdjustSettings_GroupBox.AutoSize = true;
            AdjustSettings_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AdjustSettings_GroupBox.Controls.Add(Group_DataGridView);
            AdjustSettings_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            AdjustSettings_GroupBox.Location = new System.Drawing.Point(3, 3);
            AdjustSettings_GroupBox.Name = "AdjustSettings_GroupBox";
            AdjustSettings_GroupBox.Size = new System.Drawing.Size(693, 298);
            AdjustSettings_GroupBox.TabIndex = 0;
            AdjustSettings_GroupBox.TabStop = false;
            AdjustSettings_GroupBox.Text = "Adjust individual groups in the grid by editing individual cells";
            // 
            // Group_DataGridView
            // 
            Group_DataGridView.AllowUserToAddRows = false;
            Group_DataGridView.AllowUserToDeleteRows = false;
            Group_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Group_DataGridView.Dock = DockStyle.Fill;
            Group_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            Group_DataGridView.Location = new Point(3, 17);
            Group_DataGridView.Name = "Group_DataGridView";
            Group_DataGridView.RowTemplate.Height = 24;
            Group_DataGridView.Size = new Size(687, 278);
            Group_DataGridView.TabIndex = 0;
            Group_DataGridView.SelectionChanged += Group_DataGridView_SelectionChanged;
            // 
            // AdjustAll_GroupBox
            // 
            AdjustAll_GroupBox.AutoSize = true;
            AdjustAll_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            AdjustAll_GroupBox.Controls.Add(AdjustGroups_TableLayoutPanel);
            AdjustAll_GroupBox.Dock = DockStyle.Fill;
            AdjustAll_GroupBox.Location = new System.Drawing.Point(3, 307);
            AdjustAll_GroupBox.MinimumSize = new System.Drawing.Size(693, 150);
            AdjustAll_GroupBox.Name = "AdjustAll_GroupBox";
            AdjustAll_GroupBox.Size = new Size(693, 198);
            AdjustAll_GroupBox.TabIndex = 1;
            AdjustAll_GroupBox.TabStop = false;
            AdjustAll_GroupBox.Text = "Adjust all groups in the grid using options below";
            // 
            // AdjustGroups_TableLayoutPanel
            // 
            AdjustGroups_TableLayoutPanel.AutoSize = true;
            AdjustGroups_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            AdjustGroups_TableLayoutPanel.ColumnCount = 6;
            AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            AdjustGroups_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            AdjustGroups_TableLayoutPanel.Controls.Add(QuestionableFillPercentage_TextBox, 5, 3);
            AdjustGroups_TableLayoutPanel.Controls.Add(MaxFillPercentage_TextBox, 3, 3);
            AdjustGroups_TableLayoutPanel.Controls.Add(BoxHeight_TextBox, 5, 2);
            AdjustGroups_TableLayoutPanel.Controls.Add(BoxWidth_TextBox, 3, 2);
            AdjustGroups_TableLayoutPanel.Controls.Add(ExpectedValue_TextBox, 5, 1);
            AdjustGroups_TableLayoutPanel.Controls.Add(HitValue_Label, 0, 0);
            AdjustGroups_TableLayoutPanel.Controls.Add(ConfirmHits_TextBox, 3, 1);
            AdjustGroups_TableLayoutPanel.Controls.Add(ResetGroupName_CheckBox, 0, 5);
            AdjustGroups_TableLayoutPanel.Controls.Add(NAValue_TextBox, 5, 0);
            AdjustGroups_TableLayoutPanel.Controls.Add(ConfirmHits_Label, 2, 1);
            AdjustGroups_TableLayoutPanel.Controls.Add(HitValue_TextBox, 1, 0);
            AdjustGroups_TableLayoutPanel.Controls.Add(ValidHits_TextBox, 1, 1);
            AdjustGroups_TableLayoutPanel.Controls.Add(NAValue_Label, 4, 0);
            AdjustGroups_TableLayoutPanel.Controls.Add(ValidHits_Label, 0, 1);
            AdjustGroups_TableLayoutPanel.Controls.Add(MissValue_Label, 2, 0);
            AdjustGroups_TableLayoutPanel.Controls.Add(MissValue_TextBox, 3, 0);
            AdjustGroups_TableLayoutPanel.Controls.Add(ExpectedValue_Label, 4, 1);
            AdjustGroups_TableLayoutPanel.Controls.Add(Tips_Label, 1, 6);
            AdjustGroups_TableLayoutPanel.Controls.Add(ShowZoneRectangles_CheckBox, 2, 4);
            AdjustGroups_TableLayoutPanel.Controls.Add(HideZoneRectangles_CheckBox, 0, 4);
            AdjustGroups_TableLayoutPanel.Controls.Add(Apply_Button, 5, 4);
            AdjustGroups_TableLayoutPanel.Controls.Add(BoxWidth_Label, 2, 2);
            AdjustGroups_TableLayoutPanel.Controls.Add(BoxHeight_Label, 4, 2);
            AdjustGroups_TableLayoutPanel.Controls.Add(MaxFillPercentage_Label, 2, 3);
            AdjustGroups_TableLayoutPanel.Controls.Add(QuestionableFillPercentage_Label, 4, 3);
            AdjustGroups_TableLayoutPanel.Controls.Add(BorderPercentage_Label, 0, 2);
            AdjustGroups_TableLayoutPanel.Controls.Add(MinFillPercentage_Label, 0, 3);
            AdjustGroups_TableLayoutPanel.Controls.Add(BorderPercentage_TextBox, 1, 2);
            AdjustGroups_TableLayoutPanel.Controls.Add(MinFillPercentage_TextBox, 1, 3);
            AdjustGroups_TableLayoutPanel.Dock = DockStyle.Fill;
            AdjustGroups_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            AdjustGroups_TableLayoutPanel.Name = "AdjustGroups_TableLayoutPanel";
            AdjustGroups_TableLayoutPanel.RowCount = 7;
            AdjustGroups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AdjustGroups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AdjustGroups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AdjustGroups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AdjustGroups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AdjustGroups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AdjustGroups_TableLayoutPanel.RowStyles.Add(new RowStyle());
            AdjustGroups_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            AdjustGroups_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            AdjustGroups_TableLayoutPanel.Size = new System.Drawing.Size(687, 178);
            AdjustGroups_TableLayoutPanel.TabIndex = 0;
            // 
            // QuestionableFillPercentage_TextBox
            // 
            QuestionableFillPercentage_TextBox.Anchor = AnchorStyles.Left;
            QuestionableFillPercentage_TextBox.Location = new System.Drawing.Point(545, 84);
            QuestionableFillPercentage_TextBox.Name = "QuestionableFillPercentage_TextBox";
            QuestionableFillPercentage_TextBox.Size = new System.Drawing.Size(139, 21);
            QuestionableFillPercentage_TextBox.TabIndex = 23;
            GroupZoneSettings_ToolTip.SetToolTip(QuestionableFillPercentage_TextBox, "Override the group members' Hit Fill Questionable value ");
            // 
            // MaxFillPercentage_TextBox
            // 
            MaxFillPercentage_TextBox.Anchor = AnchorStyles.Left;
            MaxFillPercentage_TextBox.Location = new System.Drawing.Point(299, 84);
            MaxFillPercentage_TextBox.Name = "MaxFillPercentage_TextBox";
            MaxFillPercentage_TextBox.Size = new System.Drawing.Size(137, 21);
            MaxFillPercentage_TextBox.TabIndex = 21;
            GroupZoneSettings_ToolTip.SetToolTip(MaxFillPercentage_TextBox, "Override the group members' Hit Fill Maximum value ");
            // 
            // BoxHeight_TextBox
            // 
            BoxHeight_TextBox.Anchor = AnchorStyles.Left;
            BoxHeight_TextBox.Location = new System.Drawing.Point(545, 57);
            BoxHeight_TextBox.Name = "BoxHeight_TextBox";
            BoxHeight_TextBox.Size = new System.Drawing.Size(139, 21);
            BoxHeight_TextBox.TabIndex = 17;
            GroupZoneSettings_ToolTip.SetToolTip(BoxHeight_TextBox, "Override the group members' box height value (in pixels)");
            // 
            // BoxWidth_TextBox
            // 
            BoxWidth_TextBox.Anchor = AnchorStyles.Left;
            BoxWidth_TextBox.Location = new System.Drawing.Point(299, 57);
            BoxWidth_TextBox.Name = "BoxWidth_TextBox";
            BoxWidth_TextBox.Size = new System.Drawing.Size(137, 21);
            BoxWidth_TextBox.TabIndex = 15;
            GroupZoneSettings_ToolTip.SetToolTip(BoxWidth_TextBox, "Override the group members' box width value (in pixels)");
            // 
            // ExpectedValue_TextBox
            // 
            ExpectedValue_TextBox.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            ExpectedValue_TextBox.Location = new System.Drawing.Point(545, 30);
            ExpectedValue_TextBox.Name = "ExpectedValue_TextBox";
            ExpectedValue_TextBox.Size = new System.Drawing.Size(139, 21);
            ExpectedValue_TextBox.TabIndex = 11;
            GroupZoneSettings_ToolTip.SetToolTip(ExpectedValue_TextBox, "Enter the new zone Expected Answer value values, or use ERASE to clear the fields. Special Case only. Leave blank to skip this setting.");
            ExpectedValue_TextBox.Enter += ExpectedValue_TextBox_Enter;
            ExpectedValue_TextBox.Leave += ExpectedValue_TextBox_Leave;
            // 
            // HitValue_Label
            // 
            HitValue_Label.Anchor = AnchorStyles.Left;
            HitValue_Label.AutoSize = true;
            HitValue_Label.Location = new System.Drawing.Point(3, 6);
            HitValue_Label.Name = "HitValue_Label";
            HitValue_Label.Size = new System.Drawing.Size(59, 15);
            HitValue_Label.TabIndex = 0;
            HitValue_Label.Text = "Hit Value:";
            // 
            // ConfirmHits_TextBox
            // 
            ConfirmHits_TextBox.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            ConfirmHits_TextBox.Location = new System.Drawing.Point(299, 30);
            ConfirmHits_TextBox.Name = "ConfirmHits_TextBox";
            ConfirmHits_TextBox.Size = new System.Drawing.Size(137, 21);
            ConfirmHits_TextBox.TabIndex = 9;
            GroupZoneSettings_ToolTip.SetToolTip(ConfirmHits_TextBox, "The number of hits which need confirmation before they are marked valid.");
            ConfirmHits_TextBox.Enter += ConfirmHits_TextBox_Enter;
            ConfirmHits_TextBox.Leave += ConfirmHits_TextBox_Leave;
            // 
            // ResetGroupName_CheckBox
            // 
            ResetGroupName_CheckBox.AutoSize = true;
            AdjustGroups_TableLayoutPanel.SetColumnSpan(ResetGroupName_CheckBox, 4);
            ResetGroupName_CheckBox.Location = new System.Drawing.Point(3, 136);
            ResetGroupName_CheckBox.Name = "ResetGroupName_CheckBox";
            ResetGroupName_CheckBox.Size = new System.Drawing.Size(246, 19);
            ResetGroupName_CheckBox.TabIndex = 26;
            ResetGroupName_CheckBox.Text = "Reset Group Names To Group Numbers";
            ResetGroupName_CheckBox.UseVisualStyleBackColor = true;
            // 
            // NAValue_TextBox
            // 
            NAValue_TextBox.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            NAValue_TextBox.Location = new System.Drawing.Point(545, 3);
            NAValue_TextBox.Name = "NAValue_TextBox";
            NAValue_TextBox.Size = new System.Drawing.Size(139, 21);
            NAValue_TextBox.TabIndex = 5;
            GroupZoneSettings_ToolTip.SetToolTip(NAValue_TextBox, "Enter the new zone NA values, or use ERASE to clear the fields. Special Case only. Leave blank to skip this setting.");
            NAValue_TextBox.Enter += NAValue_TextBox_Enter;
            NAValue_TextBox.Leave += NAValue_TextBox_Leave;
            // 
            // ConfirmHits_Label
            // 
            ConfirmHits_Label.Anchor = AnchorStyles.Left;
            ConfirmHits_Label.AutoSize = true;
            ConfirmHits_Label.Location = new System.Drawing.Point(216, 33);
            ConfirmHits_Label.Name = "ConfirmHits_Label";
            ConfirmHits_Label.Size = new System.Drawing.Size(77, 15);
            ConfirmHits_Label.TabIndex = 8;
            ConfirmHits_Label.Text = "Confirm Hits:";
            // 
            // HitValue_TextBox
            // 
            HitValue_TextBox.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            HitValue_TextBox.Location = new System.Drawing.Point(73, 3);
            HitValue_TextBox.Name = "HitValue_TextBox";
            HitValue_TextBox.Size = new System.Drawing.Size(137, 21);
            HitValue_TextBox.TabIndex = 1;
            GroupZoneSettings_ToolTip.SetToolTip(HitValue_TextBox, "Enter the new zone hit values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting.");
            HitValue_TextBox.Enter += HitValue_TextBox_Enter;
            HitValue_TextBox.Leave += HitValue_TextBox_Leave;
            // 
            // ValidHits_TextBox
            // 
            ValidHits_TextBox.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            ValidHits_TextBox.Location = new System.Drawing.Point(73, 30);
            ValidHits_TextBox.Name = "ValidHits_TextBox";
            ValidHits_TextBox.Size = new System.Drawing.Size(137, 21);
            ValidHits_TextBox.TabIndex = 7;
            GroupZoneSettings_ToolTip.SetToolTip(ValidHits_TextBox, "The number of hits which are valid (e.g. \"0-2\" for 0,1 or 2 hits - \"0,2-4\" for 0 or 2,3 or 4 hits but not 1 hit).");
            ValidHits_TextBox.Enter += ValidHits_TextBox_Enter;
            ValidHits_TextBox.Leave += ValidHits_TextBox_Leave;
            // 
            // NAValue_Label
            // 
            NAValue_Label.Anchor = AnchorStyles.Left;
            NAValue_Label.AutoSize = true;
            NAValue_Label.Location = new System.Drawing.Point(442, 6);
            NAValue_Label.Name = "NAValue_Label";
            NAValue_Label.Size = new System.Drawing.Size(63, 15);
            NAValue_Label.TabIndex = 4;
            NAValue_Label.Text = "N/A Value:";
            // 
            // ValidHits_Label
            // 
            ValidHits_Label.Anchor = AnchorStyles.Left;
            ValidHits_Label.AutoSize = true;
            ValidHits_Label.Location = new System.Drawing.Point(3, 33);
            ValidHits_Label.Name = "ValidHits_Label";
            ValidHits_Label.Size = new System.Drawing.Size(61, 15);
            ValidHits_Label.TabIndex = 6;
            ValidHits_Label.Text = "Valid Hits:";
            // 
            // MissValue_Label
            // 
            MissValue_Label.Anchor = AnchorStyles.Left;
            MissValue_Label.AutoSize = true;
            MissValue_Label.Location = new System.Drawing.Point(216, 6);
            MissValue_Label.Name = "MissValue_Label";
            MissValue_Label.Size = new System.Drawing.Size(70, 15);
            MissValue_Label.TabIndex = 2;
            MissValue_Label.Text = "Miss Value:";
            // 
            // MissValue_TextBox
            // 
            MissValue_TextBox.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            MissValue_TextBox.Location = new System.Drawing.Point(299, 3);
            MissValue_TextBox.Name = "MissValue_TextBox";
            MissValue_TextBox.Size = new System.Drawing.Size(137, 21);
            MissValue_TextBox.TabIndex = 3;
            GroupZoneSettings_ToolTip.SetToolTip(MissValue_TextBox, "Enter  the new zone miss values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting.");
            MissValue_TextBox.Enter += MissValue_TextBox_Enter;
            MissValue_TextBox.Leave += MissValue_TextBox_Leave;
            // 
            // ExpectedValue_Label
            // 
            ExpectedValue_Label.Anchor = AnchorStyles.Left;
            ExpectedValue_Label.AutoSize = true;
            ExpectedValue_Label.Location = new System.Drawing.Point(442, 33);
            ExpectedValue_Label.Name = "ExpectedValue_Label";
            ExpectedValue_Label.Size = new System.Drawing.Size(95, 15);
            ExpectedValue_Label.TabIndex = 10;
            ExpectedValue_Label.Text = "Expected Value:";
            // 
            // Tips_Label
            // 
            Tips_Label.AutoSize = true;
            Tips_Label.BorderStyle = BorderStyle.FixedSingle;
            AdjustGroups_TableLayoutPanel.SetColumnSpan(Tips_Label, 6);
            Tips_Label.ForeColor = System.Drawing.Color.Blue;
            Tips_Label.Location = new System.Drawing.Point(3, 158);
            Tips_Label.MinimumSize = new System.Drawing.Size(665, 20);
            Tips_Label.Name = "Tips_Label";
            Tips_Label.Size = new System.Drawing.Size(665, 20);
            Tips_Label.TabIndex = 27;
            // 
            // ShowZoneRectangles_CheckBox
            // 
            ShowZoneRectangles_CheckBox.AutoSize = true;
            AdjustGroups_TableLayoutPanel.SetColumnSpan(ShowZoneRectangles_CheckBox, 2);
            ShowZoneRectangles_CheckBox.Location = new System.Drawing.Point(216, 111);
            ShowZoneRectangles_CheckBox.Name = "ShowZoneRectangles_CheckBox";
            ShowZoneRectangles_CheckBox.Size = new System.Drawing.Size(153, 19);
            ShowZoneRectangles_CheckBox.TabIndex = 25;
            ShowZoneRectangles_CheckBox.Text = "Show Zone Rectangles";
            GroupZoneSettings_ToolTip.SetToolTip(ShowZoneRectangles_CheckBox, "Force all Group members to display blue rectangles during processing");
            ShowZoneRectangles_CheckBox.UseVisualStyleBackColor = true;
            ShowZoneRectangles_CheckBox.CheckedChanged += DoNotDisplayZoneRectangles_CheckBox_CheckedChanged;
            // 
            // HideZoneRectangles_CheckBox
            // 
            HideZoneRectangles_CheckBox.AutoSize = true;
            AdjustGroups_TableLayoutPanel.SetColumnSpan(HideZoneRectangles_CheckBox, 2);
            HideZoneRectangles_CheckBox.Location = new System.Drawing.Point(3, 111);
            HideZoneRectangles_CheckBox.Name = "HideZoneRectangles_CheckBox";
            HideZoneRectangles_CheckBox.Size = new System.Drawing.Size(148, 19);
            HideZoneRectangles_CheckBox.TabIndex = 24;
            HideZoneRectangles_CheckBox.Text = "Hide Zone Rectangles";
            GroupZoneSettings_ToolTip.SetToolTip(HideZoneRectangles_CheckBox, "Force all Group members to stop displaying blue rectangles during processing");
            HideZoneRectangles_CheckBox.UseVisualStyleBackColor = true;
            HideZoneRectangles_CheckBox.CheckedChanged += DisplayZoneRectangles_CheckBox_CheckedChanged;
            // 
            // Apply_Button
            // 
            Apply_Button.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            Apply_Button.AutoSize = true;
            Apply_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Apply_Button.Location = new System.Drawing.Point(589, 125);
            Apply_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Apply_Button.Name = "Apply_Button";
            AdjustGroups_TableLayoutPanel.SetRowSpan(Apply_Button, 2);
            Apply_Button.Size = new System.Drawing.Size(95, 30);
            Apply_Button.TabIndex = 28;
            Apply_Button.Text = "&Apply";
            GroupZoneSettings_ToolTip.SetToolTip(Apply_Button, "Apply changes to the grid");
            Apply_Button.UseVisualStyleBackColor = true;
            Apply_Button.Click += Apply_Button_Click;
            // 
            // BoxWidth_Label
            // 
            BoxWidth_Label.Anchor = AnchorStyles.Left;
            BoxWidth_Label.AutoSize = true;
            BoxWidth_Label.Location = new System.Drawing.Point(216, 60);
            BoxWidth_Label.Name = "BoxWidth_Label";
            BoxWidth_Label.Size = new System.Drawing.Size(65, 15);
            BoxWidth_Label.TabIndex = 14;
            BoxWidth_Label.Text = "Box Width:";
            // 
            // BoxHeight_Label
            // 
            BoxHeight_Label.Anchor = AnchorStyles.Left;
            BoxHeight_Label.AutoSize = true;
            BoxHeight_Label.Location = new System.Drawing.Point(442, 60);
            BoxHeight_Label.Name = "BoxHeight_Label";
            BoxHeight_Label.Size = new System.Drawing.Size(70, 15);
            BoxHeight_Label.TabIndex = 16;
            BoxHeight_Label.Text = "Box Height:";
            // 
            // MaxFillPercentage_Label
            // 
            MaxFillPercentage_Label.Anchor = AnchorStyles.Left;
            MaxFillPercentage_Label.AutoSize = true;
            MaxFillPercentage_Label.Location = new System.Drawing.Point(216, 87);
            MaxFillPercentage_Label.Name = "MaxFillPercentage_Label";
            MaxFillPercentage_Label.Size = new System.Drawing.Size(67, 15);
            MaxFillPercentage_Label.TabIndex = 20;
            MaxFillPercentage_Label.Text = "Max Fill %:";
            // 
            // QuestionableFillPercentage_Label
            // 
            QuestionableFillPercentage_Label.Anchor = AnchorStyles.Left;
            QuestionableFillPercentage_Label.AutoSize = true;
            QuestionableFillPercentage_Label.Location = new System.Drawing.Point(442, 87);
            QuestionableFillPercentage_Label.Name = "QuestionableFillPercentage_Label";
            QuestionableFillPercentage_Label.Size = new System.Drawing.Size(97, 15);
            QuestionableFillPercentage_Label.TabIndex = 22;
            QuestionableFillPercentage_Label.Text = "Questionable %:";
            // 
            // BorderPercentage_Label
            // 
            BorderPercentage_Label.Anchor = AnchorStyles.Left;
            BorderPercentage_Label.AutoSize = true;
            BorderPercentage_Label.Location = new System.Drawing.Point(3, 60);
            BorderPercentage_Label.Name = "BorderPercentage_Label";
            BorderPercentage_Label.Size = new System.Drawing.Size(61, 15);
            BorderPercentage_Label.TabIndex = 12;
            BorderPercentage_Label.Text = "Border %:";
            // 
            // MinFillPercentage_Label
            // 
            MinFillPercentage_Label.Anchor = AnchorStyles.Left;
            MinFillPercentage_Label.AutoSize = true;
            MinFillPercentage_Label.Location = new System.Drawing.Point(3, 87);
            MinFillPercentage_Label.Name = "MinFillPercentage_Label";
            MinFillPercentage_Label.Size = new System.Drawing.Size(64, 15);
            MinFillPercentage_Label.TabIndex = 18;
            MinFillPercentage_Label.Text = "Min Fill %:";
            // 
            // BorderPercentage_TextBox
            // 
            BorderPercentage_TextBox.Anchor = AnchorStyles.Left;
            BorderPercentage_TextBox.Location = new System.Drawing.Point(73, 57);
            BorderPercentage_TextBox.Name = "BorderPercentage_TextBox";
            BorderPercentage_TextBox.Size = new System.Drawing.Size(137, 21);
            BorderPercentage_TextBox.TabIndex = 13;
            GroupZoneSettings_ToolTip.SetToolTip(BorderPercentage_TextBox, "Override the group members' Border Percentage value");
            // 
            // MinFillPercentage_TextBox
            // 
            MinFillPercentage_TextBox.Anchor = AnchorStyles.Left;
            MinFillPercentage_TextBox.Location = new System.Drawing.Point(73, 84);
            MinFillPercentage_TextBox.Name = "MinFillPercentage_TextBox";
            MinFillPercentage_TextBox.Size = new System.Drawing.Size(137, 21);
            MinFillPercentage_TextBox.TabIndex = 19;
            GroupZoneSettings_ToolTip.SetToolTip(MinFillPercentage_TextBox, "Override the group members' Hit Fill Minimum value ");
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new System.Drawing.Point(595, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(95, 30);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "&Cancel";
            GroupZoneSettings_ToolTip.SetToolTip(Cancel_Button, "Ignore changes, close this screen");
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new System.Drawing.Point(494, 3);
            OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(95, 30);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "&OK";
            GroupZoneSettings_ToolTip.SetToolTip(OK_Button, "Accept and save the changes, close this screen");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 511);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(693, 36);
            Buttons_FlowLayoutPanel.TabIndex = 2;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(AdjustSettings_GroupBox, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
            Main_TableLayoutPanel.Controls.Add(AdjustAll_GroupBox, 0, 1);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 3;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(699, 550);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // GroupSettings_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(699, 550);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            MinimumSize = new System.Drawing.Size(715, 505);
            Name = "GroupSettings_Form";
            Text = "Adjust Group Zone Settings";
            AdjustSettings_GroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(Group_DataGridView)).EndInit();
            AdjustAll_GroupBox.ResumeLayout(false);
            AdjustAll_GroupBox.PerformLayout();
            AdjustGroups_TableLayoutPanel.ResumeLayout(false);
            AdjustGroups_TableLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
#endregion
    }
}
