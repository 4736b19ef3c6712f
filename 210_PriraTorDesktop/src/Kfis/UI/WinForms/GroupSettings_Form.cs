/*
 * Lets the user review and edit the settings of every OMR group of a KfiConfiguration in a grid,
 * one row per group, and writes the edits back to the configuration's groups and member fields.
 * ShowGroupSettingsDialog stores the configuration and group count in fields and hands
 * ResetGroupGrid to the base dialog method. ResetGroupGrid builds sixteen columns and fills one
 * row per group through AddRow, which reads member field values and condenses identical ones into
 * a single cell. Edits are made cell by cell under CellValidating, or in bulk through the lower
 * panel, where ApplyCommonSettings rewrites the selected rows, or all rows when none is selected.
 * Nothing reaches the configuration until OK runs SaveSettings, which checks every row first and
 * then copies values back by row position and member position.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Kfis;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class GroupSettings_Form : PriraTor.Desktop.UI.WinForms.FenveTia
    {
        #region Private Member Variables

        /// <summary>
        /// Configuration being edited. It is assigned in ShowGroupSettingsDialog and read by
        /// AddRow, SaveSettings and the helpers, so none of those can run before the dialog is
        /// opened through that method.
        /// </summary>
        private PriraTor.Configuration.Models.KfiConfiguration _kfi = null!;

        /// <summary>
        /// Number of groups to show, and so the number of rows the grid gets. SaveSettings walks
        /// rows 0 to this value minus one and treats each row index as the index into OmrGroups.
        /// </summary>
        private int _groupIndexes = 0;

        /// <summary>
        /// Set while one zone-rectangle checkbox handler unchecks the other, so the handler raised
        /// by that programmatic change returns without acting.
        /// </summary>
        private bool _changingSettings = false;

        #endregion Private Member Variables

        /// <summary>
        /// Only builds the designer controls; the grid stays empty until ShowGroupSettingsDialog
        /// supplies the data.
        /// </summary>
        public GroupSettings_Form(PriraTor.Core.Common.AppContext app_context, Microsoft.Extensions.Logging.ILogger logger) :
            base(app_context, logger)
        {
            InitializeComponent();
        }

        #region WinForm Events

        #region Group_DataGridView Events

        /// <summary>
        /// Retitles the bulk-edit box to match the rule ApplyCommonSettings uses: with any whole
        /// row selected, only selected rows change, otherwise every row does. A selected cell on
        /// its own does not count as a selected row.
        /// </summary>
        private void Group_DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (Group_DataGridView.SelectedRows.Count > 0)
            {
                this.AdjustAll_GroupBox.Text = "Adjust all selected groups using options below";
            }
            else
            {
                this.AdjustAll_GroupBox.Text = "Adjust all groups in the grid using options below";
            }
        }

        /// <summary>
        /// The designer wires this to the Hide checkbox. When Hide changes it unchecks Show,
        /// keeping the two boxes mutually exclusive.
        /// </summary>
        private void DisplayZoneRectangles_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_changingSettings)
            {
                // Setting the flag first stops Show's own CheckedChanged handler, raised by the
                // assignment below, from unchecking Hide in turn.
                _changingSettings = true;

                if (this.ShowZoneRectangles_CheckBox.Checked)
                {
                    this.ShowZoneRectangles_CheckBox.Checked = false;
                }

                _changingSettings = false;
            }
        }

        /// <summary>
        /// The designer wires this to the Show checkbox; it mirrors the handler above by unchecking
        /// Hide.
        /// </summary>
        private void DoNotDisplayZoneRectangles_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_changingSettings)
            {
                _changingSettings = true;

                if (this.HideZoneRectangles_CheckBox.Checked)
                {
                    this.HideZoneRectangles_CheckBox.Checked = false;
                }

                _changingSettings = false;
            }
        }

        /// <summary>
        /// Enter shows the focused box's tooltip in the tips label and Leave clears it; the same
        /// pair serves the other value boxes.
        /// </summary>
        private void ExpectedValue_TextBox_Enter(object sender, EventArgs e) => UpdateTipsLabel();

        private void ExpectedValue_TextBox_Leave(object sender, EventArgs e) => ResetTipsLabel();

        /// <summary>
        /// Commits any values still typed in the bulk panel to the grid, then copies the grid to
        /// the configuration. The dialog closes with OK only when saving succeeds, and closes at
        /// once when there are no rows.
        /// </summary>
        private void OK_Button_Click(object sender, EventArgs e)
        {
            bool ok_to_close = true;

            this.Cursor = Cursors.WaitCursor;
            if (Group_DataGridView.RowCount > 0)
            {
                // Without this step, inputs typed in the bulk panel but never applied would be
                // dropped on OK.
                ApplyCommonSettings();
                ok_to_close = SaveSettings();
            }
            // Restored whether or not saving succeeded, so a failed save leaves the form open with
            // the normal cursor.
            this.Cursor = Cursors.Default;

            if (ok_to_close)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Changes only grid cells. The configuration is untouched until OK, and the Cancel button
        /// closes through its Cancel DialogResult without saving.
        /// </summary>
        private void Apply_Button_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            if (Group_DataGridView.RowCount > 0)
            {
                ApplyCommonSettings();
            }
            this.Cursor = Cursors.Default;
        }

        private void HitValue_TextBox_Enter(object sender, EventArgs e) => UpdateTipsLabel();

        /// <summary>
        /// Copies the tooltip of whichever control is active into the tips label, so one helper
        /// serves every Enter handler.
        /// </summary>
        private void UpdateTipsLabel() => Tips_Label.Text = GroupZoneSettings_ToolTip.GetToolTip(this.ActiveControl);

        private void ResetTipsLabel() => Tips_Label.Text = string.Empty;

        private void ValidHits_TextBox_Enter(object sender, EventArgs e) => UpdateTipsLabel();

        private void MissValue_TextBox_Enter(object sender, EventArgs e)
        {
            UpdateTipsLabel();
        }

        private void ConfirmHits_TextBox_Enter(object sender, EventArgs e) => UpdateTipsLabel();

        private void NAValue_TextBox_Enter(object sender, EventArgs e) => UpdateTipsLabel();

        private void NAValue_TextBox_Leave(object sender, EventArgs e) => ResetTipsLabel();

        private void MissValue_TextBox_Leave(object sender, EventArgs e)
        {
            ResetTipsLabel();
        }

        /// <summary>
        /// Rejects text that Int32Range.TryParse cannot read, warns using the box's own tooltip
        /// text, and returns focus to the box.
        /// </summary>
        private void ConfirmHits_TextBox_Leave(object sender, EventArgs e)
        {
            if (TestConfirmHits(ConfirmHits_TextBox.Text))
            {
                ResetTipsLabel();
            }
            else
            {
                PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Invalid value entered.\n" + GroupZoneSettings_ToolTip.GetToolTip(ConfirmHits_TextBox), "Invalid entry");
                // Focus goes back to the box so the user corrects the range before working
                // elsewhere.
                this.ConfirmHits_TextBox.Focus();
            }
        }

        private void HitValue_TextBox_Leave(object sender, EventArgs e) => ResetTipsLabel();

        /// <summary>
        /// Same check and recovery as the confirm-hits box, for valid-hit ranges such as 0,2-4.
        /// </summary>
        private void ValidHits_TextBox_Leave(object sender, EventArgs e)
        {
            if (TestValidHits(ValidHits_TextBox.Text))
            {
                ResetTipsLabel();
            }
            else
            {
                PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Invalid value entered.\n" + GroupZoneSettings_ToolTip.GetToolTip(ValidHits_TextBox), "Invalid entry");
                this.ValidHits_TextBox.Focus();
            }
        }

        /// <summary>
        /// Clears any error text on the row once editing of a cell ends.
        /// </summary>
        private void Group_DataGridView_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
        {
            Group_DataGridView.Rows[e.RowIndex].ErrorText = string.Empty;
        }

        private void Group_DataGridView_CellValidated(object? sender, DataGridViewCellEventArgs e)
        {
            _logger.LogInformation("Cell Validated: " + e.RowIndex);
        }

        /// <summary>
        /// Validates an edited cell by column index, so the indexes must match the order in which
        /// ResetGroupGrid adds columns. Columns not listed, 0, 2 and 8 to 15, are accepted as
        /// typed. Setting e.Cancel keeps the user in the cell until the value passes.
        /// </summary>
        private void Group_DataGridView_CellValidating(object? sender, DataGridViewCellValidatingEventArgs e)
        {
            bool cancel = false;

            switch (e.ColumnIndex)
            {
                case 1:     // Name
                    _logger.LogInformation("Group Name");
                    // FormattedValue is the text being committed, not the cell's old value, so the
                    // uniqueness check sees the new name.
                    if (TestGroupName(e.FormattedValue.ToString()))
                    {
                        ResetTipsLabel();
                    }
                    else
                    {
                        PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Invalid value entered.\nThe Group Name value must be unique and not blank.", $"Validation error in Group No {e.RowIndex + 1}");
                        cancel = true;
                    }

                    break;

                case 3: // Hit Values
                    _logger.LogInformation("Hit Values");
                    // The member count comes from splitting the comma list in column 2. For
                    // members 3,4,5 it is 3, so a hit list a,b,c,d (4 entries) is rejected, while
                    // a,b passes and SaveSettings later gives the third member an empty hit value.
                    int number_of_group_members = (Group_DataGridView.Rows[e.RowIndex].Cells[2].FormattedValue.ToString()).Split(',').Length;

                    string[] HitValues_Column = (e.FormattedValue.ToString()).Split(',');
                    if (HitValues_Column.Length > number_of_group_members)
                    {
                        PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser($"Number of Hit Values cannot exceed the number of members in the group ({number_of_group_members}).");

                        cancel = true;
                    }
                    else
                    {
                        ResetTipsLabel();
                    }

                    break;

                case 4: // Miss Values
                    _logger.LogInformation("Miss Values");
                    // Same count rule as the hit values. An empty member cell still splits into
                    // one entry, so one miss value is allowed.
                    number_of_group_members = (Group_DataGridView.Rows[e.RowIndex].Cells[2].FormattedValue.ToString()).Split(',').Length;

                    string[] MissValues_Column = (e.FormattedValue.ToString()).Split(',');
                    if (MissValues_Column.Length > number_of_group_members)
                    {
                        PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser($"Number of Miss Values cannot exceed the number of members in the group ({number_of_group_members}).");

                        cancel = true;
                    }
                    else
                    {
                        ResetTipsLabel();
                    }

                    break;

                case 5: // NA Values
                    _logger.LogInformation("NA Values");
                    // Same count rule applied to the N/A list.
                    number_of_group_members = (Group_DataGridView.Rows[e.RowIndex].Cells[2].FormattedValue.ToString()).Split(',').Length;

                    string[] NAValues_Column = (e.FormattedValue.ToString()).Split(',');
                    if (NAValues_Column.Length > number_of_group_members)
                    {
                        PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser($"Number of NA Values cannot exceed the number of members in the group ({number_of_group_members}).");

                        cancel = true;
                    }
                    else
                    {
                        ResetTipsLabel();
                    }

                    break;

                case 6:
                    _logger.LogInformation("Valid Hits");
                    // Valid hits must parse as an Int32Range, for example 0-2 or 0,2-4.
                    if (TestValidHits(e.FormattedValue.ToString()))
                    {
                        ResetTipsLabel();
                    }
                    else
                    {
                        PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Invalid value entered.\nEnter the number of hits which are valid \n(e.g. '0-2' for 0,1 or 2 hits - '0,2-4' for 0 or 2,3 or 4 hits but not 1 hit).", $"Validation error in Group No {e.RowIndex + 1}");

                        cancel = true;
                    }
                    break;

                case 7:
                    _logger.LogInformation("Confirm Hits");
                    // Confirm hits use the same range syntax and parser as valid hits.
                    if (TestConfirmHits(e.FormattedValue.ToString()))
                    {
                        ResetTipsLabel();
                    }
                    else
                    {
                        PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Invalid value entered.\nEnter the number of hits which need confirmation before they are marked valid.\n (e.g. '0-2' for 0,1 or 2 hits - '0,2-4' for 0 or 2,3 or 4 hits but not 1 hit)", $"Validation error in Group No {e.RowIndex + 1}");
                        cancel = true;
                    }
                    break;
            }

            if (cancel)
            {
                e.Cancel = true;
            }
        }

        #endregion Group_DataGridView Events

        #endregion WinForm Events

        #region Public Methods

        /// <summary>
        /// Stores the configuration and group count before delegating to ShowOIDialog, which
        /// receives ResetGroupGrid. Both fields must be set first because ResetGroupGrid and AddRow
        /// read them. The result is whatever ShowOIDialog returns.
        /// </summary>
        public DialogResult ShowGroupSettingsDialog(IWin32Window owner, KfiConfiguration kfi, int group_count)
        {
            _kfi = kfi;
            _groupIndexes = group_count;

            // The designer border on the tips label is removed at run time; the label shows text
            // only while a box with a tip has focus.
            this.Tips_Label.BorderStyle = BorderStyle.None;
            this.Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Adjust Group Zone Settings";

            return ShowOIDialog(owner, ResetGroupGrid);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Rebuilds the columns and rows from scratch, logging and returning false if any step
        /// throws. The column positions fixed here are the numeric indexes used throughout the
        /// form: 0 number, 1 name, 2 members, 3 to 5 hit, miss and N/A, 6 valid hits, 7 confirm
        /// hits, 8 expected value, 9 to 14 zone size and fill settings, and 15 the hide checkbox.
        /// </summary>
        private bool ResetGroupGrid()
        {
            try
            {
                //prepare the Group_DataGridView
                Group_DataGridView.Rows.Clear();
                // Rows are cleared before columns, so a repeat call starts from an empty grid.
                Group_DataGridView.Columns.Clear();
                Group_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;

                Group_DataGridView.Columns.Add("GroupNo_Column", "Group No");
                // Group number and member list are read-only because SaveSettings maps rows to
                // groups, and list positions to member fields, through them.
                Group_DataGridView.Columns["GroupNo_Column"].ReadOnly = true;
                Group_DataGridView.Columns.Add("GroupName_Column", "Group Name");
                Group_DataGridView.Columns.Add("GroupMembers_Column", "Group Members");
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

                using (DataGridViewCheckBoxColumn checkboxColumn = new DataGridViewCheckBoxColumn())
                {
                    checkboxColumn.Name = "HideZoneRectangles_Column";
                    checkboxColumn.HeaderText = "Hide Zone Rectangles";
                    // Three states let a group whose members disagree show as indeterminate; see
                    // HideZoneFromOperator.
                    checkboxColumn.ThreeState = true;
                    Group_DataGridView.Columns.Add(checkboxColumn);
                }

                foreach (DataGridViewColumn dgvc in Group_DataGridView.Columns)
                {
                    // turn off sorting - otherwise we lose track of the Group Index if it is changed!
                    dgvc.SortMode = DataGridViewColumnSortMode.NotSortable;   // Do not allow user sorting
                    // Columns keep a fixed width rather than resizing as their cells change.
                    dgvc.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                }

                _logger.LogInformation($"Number of groups: {_groupIndexes}");
                // With no groups, the grid is left empty and disabled.
                if (_groupIndexes > 0)
                {
                    // The grid is hidden and its layout suspended while rows are added, then shown
                    // once at the end.
                    Group_DataGridView.Visible = false;
                    Group_DataGridView.SuspendLayout();
                    for (int index = 0; index < _groupIndexes; index++)
                    {
                        _logger.LogInformation($"Adding Row: {index}");
                        AddRow(index);
                    }
                    Group_DataGridView.ResumeLayout();
                    Group_DataGridView.Visible = true;
                    Group_DataGridView.Enabled = true;

                    // Selects the first cell, not a whole row, so SelectedRows stays empty and
                    // bulk edits still target every row.
                    Group_DataGridView.Rows[0].Cells[0].Selected = true;
                }
                else // No Groups Found
                {
                    Group_DataGridView.Enabled = false;
                }

                _logger.LogInformation("Adding Event Handlers");
                // Validation handlers are attached here, after the rows have been filled, rather
                // than in the designer.
                Group_DataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(Group_DataGridView_CellEndEdit);
                Group_DataGridView.CellValidating += new DataGridViewCellValidatingEventHandler(Group_DataGridView_CellValidating);
                Group_DataGridView.CellValidated += new DataGridViewCellEventHandler(Group_DataGridView_CellValidated);
                _logger.LogInformation("Finished Adding Event Handlers");
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Appends one row for the group at group_index, reading the group and its member fields
        /// from _kfi. An exception is logged, and the row may be left partly filled.
        /// </summary>
        private void AddRow(int group_index)
        {
            try
            {
                // Turning AllowUserToAddRows back off removes the new-row placeholder, so RowCount
                // - 1 below is the row just added.
                Group_DataGridView.AllowUserToAddRows = true;
                Group_DataGridView.Rows.Add();
                Group_DataGridView.AllowUserToAddRows = false;

                if (Group_DataGridView.RowCount > 0)
                {
                    DataGridViewRow current_row = Group_DataGridView.Rows[Group_DataGridView.RowCount - 1];

                    // Set values to empty string
                    for (int i = 0; i < current_row.Cells.Count; i++)
                    {
                        // Every cell starts as an empty string so the comma concatenation below
                        // begins from text rather than null.
                        current_row.Cells[i].Value = string.Empty;
                    }

                    //get the data for this new row
                    KfiOmrGroupConfiguration current_group = _kfi.OmrGroups[group_index];

                    current_row.Cells[0].Value = group_index + 1; // Display values start at 1, not zero.

                    current_row.Cells[1].Value = _kfi.GroupNameOrDefault(group_index);

                    // Member numbers are 1-based field numbers: member 1 maps to _kfi.Fields[0].
                    IReadOnlyList<int> current_group_members = _kfi.OmrMembersFor(group_index);
                    _logger.LogInformation("Adding Group Members");
                    if (current_group_members.Count > 0)
                    {
                        foreach (int member in current_group_members)
                        {
                            // Each member is appended with a leading comma, so members 3 and 4
                            // build ,3 and then ,3,4. The leading comma is trimmed after the loop.
                            current_row.Cells[2].Value = $"{current_row.Cells[2].FormattedValue},{member}";

                            // Get the member field data into the right columns
                            int field_index = member - 1;

                            // check there's a field at that number - one has been deleted since this group was set up
                            if (field_index >= 0)
                            {
                                // Hit, miss and N/A values are gathered in member order, so
                                // position n in each list belongs to the nth member in column 2.
                                // SaveSettings relies on this pairing.
                                current_row.Cells[3].Value = $"{current_row.Cells[3].FormattedValue},{_kfi.Fields[field_index].HitValue}";
                                current_row.Cells[4].Value = $"{current_row.Cells[4].FormattedValue},{_kfi.Fields[field_index].MissValue}";
                                current_row.Cells[5].Value = $"{current_row.Cells[5].FormattedValue},{_kfi.Fields[field_index].NAValue}";
                            }
                        }
                    }
                    else
                    {
                        // A group with no members still gets a row, with empty member and value
                        // cells.
                        PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser($"There were no OMR fields found for group '{current_row.Cells[1].Value}'", "No OMR Fields");
                    }

                    // Drops the single leading comma left by the loop, turning ,3,4 into 3,4. A
                    // cell with no members stays empty.
                    current_row.Cells[2].Value = (current_row.Cells[2].FormattedValue.ToString()).StartsWith(",") ? (current_row.Cells[2].FormattedValue.ToString()).Substring(1) : current_row.Cells[2].FormattedValue.ToString();
                    current_row.Cells[3].Value = (current_row.Cells[3].FormattedValue.ToString()).StartsWith(",") ? (current_row.Cells[3].FormattedValue.ToString()).Substring(1) : current_row.Cells[3].FormattedValue.ToString();
                    current_row.Cells[4].Value = (current_row.Cells[4].FormattedValue.ToString()).StartsWith(",") ? (current_row.Cells[4].FormattedValue.ToString()).Substring(1) : current_row.Cells[4].FormattedValue.ToString();
                    current_row.Cells[5].Value = (current_row.Cells[5].FormattedValue.ToString()).StartsWith(",") ? (current_row.Cells[5].FormattedValue.ToString()).Substring(1) : current_row.Cells[5].FormattedValue.ToString();
                    // get valid hits
                    ValidOmrHits currentGroupHitEval = new ValidOmrHits(_kfi, current_group, _logger);
                    // Valid-hit text comes from ValidOmrHits for this group, and SaveSettings
                    // writes it back through the same class.
                    current_row.Cells[6].Value = currentGroupHitEval.ValueOrDefault();
                    current_row.Cells[7].Value = current_group.ConfirmHits;
                    current_row.Cells[8].Value = current_group.ExpectedGroupAnswer;

                    // add the settings for this group
                    AddGroupMemberSettings(current_row, current_group);

                    // hide zone checkbox
                    using DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell(true);
                    // A fresh three-state cell replaces column 15's default cell and holds
                    // Checked, Unchecked or Indeterminate from HideZoneFromOperator.
                    checkBoxCell.ThreeState = true;
                    checkBoxCell.Value = HideZoneFromOperator(current_group);
                    current_row.Cells[15] = checkBoxCell;
                }
                else
                {
                    _logger.LogWarning("No groups found.");
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Fills columns 9 to 14 from the member fields. When every member has the same value, the
        /// cell shows that one value; otherwise it shows a comma list in member order. Members
        /// whose number falls outside 1 to Fields.Count are skipped. With no usable members every
        /// list is empty, and each cell gets an empty string from string.Join.
        /// </summary>
        private void AddGroupMemberSettings(DataGridViewRow current_row, KfiOmrGroupConfiguration current_group)
        {
            // set up variabless
            List<decimal> Borders = new List<decimal>();
            // Widths and heights come from the field rectangle as whole pixels; the border and
            // fill percentages are decimals.
            List<int> Widths = new List<int>();
            List<int> Heights = new List<int>();
            List<decimal> Min = new List<decimal>();
            List<decimal> Max = new List<decimal>();
            List<decimal> Questionables = new List<decimal>();

            // get the values for each of the current group's members
            foreach (int member in current_group.Members ?? new List<int>())
            {
                if (member < 1 || member > _kfi.Fields.Count) continue;
                KfiFieldConfiguration thisField = _kfi.Fields[member - 1];

                Borders.Add(thisField.ZoneOmrBorderPercentage);
                Widths.Add(thisField.Rectangle.Width);
                Heights.Add(thisField.Rectangle.Height);
                Min.Add(thisField.HitFillMinimumPercentage);
                Max.Add(thisField.HitFillMaximumPercentage);
                Questionables.Add(thisField.HitFillQuestionablePercentage);
            }

            // check to see if we should display the values in separate cells
            if (Borders.Distinct().Count() == 1)
            {
                // Borders 20, 20, 20 show as 20, while 20, 25, 20 show as 20,25,20, which
                // SaveSettings later matches to members by position.
                current_row.Cells[9].Value = Borders[0];
            }
            else
            {
                current_row.Cells[9].Value = string.Join(",", Borders);
            }

            if (Widths.Distinct().Count() == 1)
            {
                current_row.Cells[10].Value = Widths[0];
            }
            else
            {
                current_row.Cells[10].Value = string.Join(",", Widths);
            }

            if (Heights.Distinct().Count() == 1)
            {
                current_row.Cells[11].Value = Heights[0];
            }
            else
            {
                current_row.Cells[11].Value = string.Join(",", Heights);
            }

            if (Min.Distinct().Count() == 1)
            {
                current_row.Cells[12].Value = Min[0];
            }
            else
            {
                current_row.Cells[12].Value = string.Join(",", Min);
            }

            if (Max.Distinct().Count() == 1)
            {
                current_row.Cells[13].Value = Max[0];
            }
            else
            {
                current_row.Cells[13].Value = string.Join(",", Max);
            }

            if (Questionables.Distinct().Count() == 1)
            {
                current_row.Cells[14].Value = Questionables[0];
            }
            else
            {
                current_row.Cells[14].Value = string.Join(",", Questionables);
            }
        }

        /// <summary>
        /// Summarises the members' HideZoneFromOperator flags. All hidden gives Checked and none
        /// hidden gives Unchecked. A mix, or no member within Fields, gives Indeterminate, which
        /// SaveSettings treats as leaving each member unchanged.
        /// </summary>
        private CheckState HideZoneFromOperator(KfiOmrGroupConfiguration current_group)
        {
            bool atLeastOneVisible = false;
            bool atLeastOneInvisible = false;

            foreach (int member in current_group.Members ?? new List<int>())
            {
                if (member < 1 || member > _kfi.Fields.Count) continue;
                KfiFieldConfiguration thisField = _kfi.Fields[member - 1];

                if (thisField.HideZoneFromOperator)
                    atLeastOneInvisible = true;
                else
                    atLeastOneVisible = true;

                // Once both kinds have been seen the answer must be Indeterminate, so the
                // remaining members need not be read.
                if (atLeastOneInvisible && atLeastOneVisible)
                    break;
            }

            if (atLeastOneInvisible && !atLeastOneVisible)
                return CheckState.Checked;
            else if (!atLeastOneInvisible && atLeastOneVisible)
                return CheckState.Unchecked;
            else
                return CheckState.Indeterminate;
        }

        /// <summary>
        /// Runs in two passes. The first checks the valid-hit and confirm-hit text of every row and
        /// stops at the first failure. The second, run only if all rows pass, copies each row into
        /// the group at the same index and into its member fields. Returns false, which keeps the
        /// dialog open, on a bad range or on a member number outside the field list.
        /// </summary>
        private bool SaveSettings()
        {
            _logger.LogInformation("Testing settings before save");
            bool ok_to_save = true;
            //test each row in the Group DataGrid
            for (int index = 0; index < _groupIndexes; index++)
            {
                // Each row overwrites ok_to_save and a failure breaks out at once. The flag after
                // the loop is therefore false for the first failing row, and true when all rows
                // pass or there are none.
                var current_row = Group_DataGridView.Rows[index];
                ok_to_save = TestValidHits(current_row.Cells[6].FormattedValue.ToString()!);
                ok_to_save = ok_to_save && TestConfirmHits(current_row.Cells[7].FormattedValue.ToString()!);
                if (!ok_to_save)
                {
                    break;
                }
            }

            // If everything is OK, save
            if (ok_to_save)
            {
                // From here each row's group index is its row index, which holds because user
                // sorting was turned off in ResetGroupGrid.
                _logger.LogInformation("Saving Group Settings");

                for (int index = 0; index < _groupIndexes; index++)
                {
                    // Member numbers are re-read from column 2 with spaces removed and non-numeric
                    // entries dropped, so 3, 4,x,5 yields 3,4,5.
                    var current_row = Group_DataGridView.Rows[index];

                    // get this groups member zone numbers
                    int[] GroupMembers = (current_row.Cells[2].FormattedValue?.ToString() ?? string.Empty).Replace(" ", string.Empty).Split(',')
                                    .Where(v => int.TryParse(v, out _))
                                    .Select(v => int.Parse(v))
                                    .ToArray();

                    // Null formatted values become empty strings, so each setter below receives
                    // text.
                    var groupNameValue = current_row.Cells[1].FormattedValue?.ToString() ?? string.Empty;
                    var validHitValue = current_row.Cells[6].FormattedValue?.ToString() ?? string.Empty;
                    var confirmHitValue = current_row.Cells[7].FormattedValue?.ToString() ?? string.Empty;
                    var expectedValue = current_row.Cells[8].FormattedValue?.ToString() ?? string.Empty;

                    // save group name
                    _kfi.UpdateGroupName(index, groupNameValue);

                    // save valid hits
                    var validHitManager = new ValidOmrHits(_kfi, _kfi.OmrGroups[index], _logger);
                    validHitManager.SetValueOrResetIfDefault(validHitValue ?? string.Empty);

                    // save confirmation hits
                    _kfi.OmrGroups[index].ConfirmHits = confirmHitValue;

                    // save expected answer
                    _kfi.OmrGroups[index].ExpectedGroupAnswer = expectedValue;

                    // change each group member
                    string hitValues = current_row.Cells[3].FormattedValue?.ToString() ?? string.Empty;
                    string missValues = current_row.Cells[4].FormattedValue?.ToString() ?? string.Empty;
                    string naValues = current_row.Cells[5].FormattedValue?.ToString() ?? string.Empty;

                    string[] HitValuesArray = hitValues.Split(',');
                    string[] MissValuesArray = missValues.Split(',');
                    string[] NAValuesArray = naValues.Split(',');

                    // Column 15 holds the three-state cell that AddRow installed, and the cast
                    // depends on that replacement.
                    DataGridViewCheckBoxCell hideZoneCheckbox = (DataGridViewCheckBoxCell)current_row.Cells[15];

                    // Across multiple fields
                    string[] borderValues = current_row.Cells[9].FormattedValue.ToString().Split(',');
                    // Each zone setting is split once per row. A cell showing one value gives a
                    // one-entry array, and the index rule below then applies it to every member.
                    string[] widthValues = current_row.Cells[10].FormattedValue.ToString().Split(',');
                    string[] heightValues = current_row.Cells[11].FormattedValue.ToString().Split(',');
                    string[] minValues = current_row.Cells[12].FormattedValue.ToString().Split(',');
                    string[] maxValues = current_row.Cells[13].FormattedValue.ToString().Split(',');
                    string[] questionableValues = current_row.Cells[14].FormattedValue.ToString().Split(',');


                    for (int i = 0; i < GroupMembers.Length; i++)
                    {
                        // find fields for group member
                        int field_index = GroupMembers[i] - 1;

                        // check there's a field at that number - one has been deleted since this group was set up
                        if (field_index < 0 || field_index >= _kfi.Fields.Count)
                        {
                            PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser($"Invalid group member number entered ({field_index + 1})", "Invalid Field");
                            return false;
                        }
                        else
                        {
                            // Hit, miss and N/A values are matched to members by position. A
                            // member past the end of a shorter list gets an empty string, which
                            // replaces its previous value.
                            string thisGroupHitValue = i < HitValuesArray.Length ? HitValuesArray[i] : string.Empty;
                            string thisGroupMissValue = i < MissValuesArray.Length ? MissValuesArray[i] : string.Empty;
                            string thisGroupNAValue = i < NAValuesArray.Length ? NAValuesArray[i] : string.Empty;

                            var thisField = _kfi.Fields[field_index];
                            thisField.HitValue = thisGroupHitValue;
                            thisField.MissValue = thisGroupMissValue;
                            thisField.NAValue = thisGroupNAValue;


                            // A cell holding a single value, such as "20", applies that value to
                            // every member. A comma list such as "20,22,24" is matched to members
                            // by position. Members beyond the end of a shorter list keep their
                            // value.
                            int borderIndex = borderValues.Length > 1 ? i : 0; // if the grid says to fill the whole group, it won't care how many values you entered. 
                            // Parsed with int.TryParse, so text it rejects, such as 20.5 or an
                            // empty entry, leaves the member's border as it was.
                            if (borderIndex < borderValues.Length && int.TryParse(borderValues[borderIndex], out int border_value))
                            {
                                thisField.ZoneOmrBorderPercentage = border_value;
                            }

                            // in WinForms, Left is the X value & Top is the Y value. Width and Height are used to move off the left & top positions
                            int widthIndex = widthValues.Length > 1 ? i : 0; // if the grid says to fill the whole group, it won't care how many values you entered. 
                            // Negative or unparsable widths are ignored. The new width is centred
                            // on the old centre: with ZoneLeft 100 and width 20 the centre is 110,
                            // so a new width of 30 gives X 95.
                            if (widthIndex < widthValues.Length && int.TryParse(widthValues[widthIndex], out int field_width) && field_width >= 0)
                            {
                                var oldRect = thisField.Rectangle;
                                int oldX = (int)(thisField.ZoneLeft + (oldRect.Width / 2f));

                                // A width equal to the current rectangle width leaves the
                                // rectangle, including its position, as it is.
                                if (oldRect.Width != field_width)
                                {
                                    // Odd widths are stored one pixel wider. Entering 25 with
                                    // centre 110 gives X 98 (110 - 12, using integer division) and
                                    // a stored width of 26.
                                    int newX = oldX - (field_width / 2);
                                    
                                    // error when changing odd number to an even number
                                    if (field_width % 2 == 0)
                                    {
                                        thisField.Rectangle = new System.Drawing.Rectangle(newX, oldRect.Top, field_width, oldRect.Height);
                                    }
                                    else
                                    {
                                        thisField.Rectangle = new System.Drawing.Rectangle(newX, oldRect.Top, field_width + 1, oldRect.Height);
                                    }
                                }
                            }

                            int heightIndex = heightValues.Length > 1 ? i : 0; // if the grid says to fill the whole group, it won't care how many values you entered. 
                            // Height follows the same rule on the vertical axis, centring on
                            // ZoneTop plus half the old height. With ZoneTop 50 and height 10 the
                            // centre is 55, so a new height of 14 gives Y 48.
                            if (heightIndex < heightValues.Length && int.TryParse(heightValues[heightIndex], out int field_height) && field_height >= 0)
                            {
                                // The rectangle is read again here so that a width change made
                                // just above is kept.
                                var oldRect = thisField.Rectangle;
                                int oldY = (int)(thisField.ZoneTop + (oldRect.Height / 2f));

                                if (oldRect.Height != field_height)
                                {
                                    int newY = oldY - (field_height / 2);

                                    // error when changing odd number to an even number
                                    if (field_height % 2 == 0)
                                    {
                                        thisField.Rectangle = new System.Drawing.Rectangle(oldRect.Left, newY, oldRect.Width, field_height);
                                    }
                                    else
                                    {
                                        thisField.Rectangle = new System.Drawing.Rectangle(oldRect.Left, newY, oldRect.Width, field_height + 1);
                                    }
                                }
                            }

                            int minIndex = minValues.Length > 1 ? i : 0;
                            // The three fill percentages parse as decimals under the same
                            // single-or-positional rule, and unparsable entries are skipped.
                            if (minIndex < minValues.Length && decimal.TryParse(minValues[minIndex], out decimal min_value))
                            {
                                thisField.HitFillMinimumPercentage = min_value;
                            }

                            int maxIndex = maxValues.Length > 1 ? i : 0;
                            if (maxIndex < maxValues.Length && decimal.TryParse(maxValues[maxIndex], out decimal max_value))
                            {
                                thisField.HitFillMaximumPercentage = max_value;
                            }

                            int questionableIndex = questionableValues.Length > 1 ? i : 0;
                            if (questionableIndex < questionableValues.Length && decimal.TryParse(questionableValues[questionableIndex], out decimal questionable_value))
                            {
                                thisField.HitFillQuestionablePercentage = questionable_value;
                            }

                            // Single values only, since the checkbox cannot have different states in different boxes
                            if (hideZoneCheckbox.Value != null && (CheckState)hideZoneCheckbox.Value != CheckState.Indeterminate)
                            {
                                // Checked hides the zone and Unchecked shows it, while
                                // Indeterminate or null keeps each member's own flag.
                                thisField.HideZoneFromOperator = (CheckState)hideZoneCheckbox.Value == CheckState.Checked;
                            }
                        }
                    }
                }
                return true;
            }
            else
            {
                // Reached only when the first pass found a bad valid-hit or confirm-hit range, in
                // which case nothing has been written to the configuration.
                PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Unable to save: An invalid value has been entered", "Invalid value");
            }

            return false;
        }

        #region AdjustCommon_GroupBox

        /// <summary>
        /// Copies the bulk-panel inputs into grid cells of the selected rows, or of every row when
        /// no whole row is selected, and a blank input leaves its column alone. Hit and miss inputs
        /// accept the keywords ERASE, NUMBERS and ALPHABETS, N/A and expected value accept ERASE,
        /// and any other text is copied as it is. All inputs are cleared at the end, so a second
        /// Apply with nothing new typed changes nothing.
        /// </summary>
        private void ApplyCommonSettings()
        {
            // 97 is the code of 'a'. Letter sequences run from here to 'z' at 97 + 25 and then
            // wrap.
            int startAlpha = System.Convert.ToInt32('a');
            int hit_value_index = 1;
            int miss_value_index = 1;

            if (HitValue_TextBox.Text == "ALPHABETS")
            {
                hit_value_index = startAlpha;
            }

            if (MissValue_TextBox.Text == "ALPHABETS")
            {
                miss_value_index = startAlpha;
            }

            // These record which group the last hit and miss sequences were built for; a change of
            // group restarts the count. Each row has its own group number, so in practice
            // sequences restart on every row.
            string currently_updating_group = string.Empty;
            string lastUpdatedGroupAlpha = string.Empty;
            string lastUpdatedGroupMiss = string.Empty;

            //apply the begin values to the selected rows
            for (int index = 0; index < Group_DataGridView.RowCount; index++)
            {
                DataGridViewRow current_row = Group_DataGridView.Rows[index];

                // Only process selected
                if (Group_DataGridView.SelectedRows.Count == 0 || Group_DataGridView.Rows[index].Selected)
                {
                    // Member count used by the sequences and by ERASE. An empty member cell still
                    // counts as 1.
                    int number_of_group_members = (current_row.Cells[2].FormattedValue.ToString()).Split(',').Length;

                    // Valid and confirm hits are copied here without a range check; SaveSettings
                    // checks them before anything is saved.
                    if (!string.IsNullOrEmpty(ValidHits_TextBox.Text))
                    {
                        current_row.Cells[6].Value = ValidHits_TextBox.Text;
                    }

                    if (!string.IsNullOrEmpty(ConfirmHits_TextBox.Text))
                    {
                        current_row.Cells[7].Value = ConfirmHits_TextBox.Text;
                    }

                    #region Hit Values
                    // Hit Values
                    if (!string.IsNullOrEmpty(HitValue_TextBox.Text))
                    {
                        // The hit cell is emptied first so that the sequence branches append to an
                        // empty string.
                        current_row.Cells[3].Value = string.Empty;
                        // ERASE adds one comma per member and then removes every comma, so the
                        // cell ends empty whatever the member count.
                        if (HitValue_TextBox.Text == "ERASE")
                        {
                            for (int i = 0; i < number_of_group_members; i++)
                            {
                                current_row.Cells[3].Value += ",";
                            }
                            current_row.Cells[3].Value = ((string)current_row.Cells[3].FormattedValue).Replace(",", string.Empty);
                        }
                        else if (HitValue_TextBox.Text == "NUMBERS")
                        {
                            // A row with members 3,4,5 gets 1,2,3, and the next row starts again
                            // at 1.
                            if (current_row.Cells[0].FormattedValue.ToString() != currently_updating_group)
                            {
                                currently_updating_group = current_row.Cells[0].FormattedValue.ToString()!;
                                hit_value_index = 1;
                            }
                            for (int i = 0; i < number_of_group_members; i++)
                            {
                                current_row.Cells[3].Value += "," + hit_value_index++.ToString();
                            }
                            current_row.Cells[3].Value = ((string)current_row.Cells[3].FormattedValue).TrimStart(',');
                        }
                        else if (HitValue_TextBox.Text == "ALPHABETS")
                        {
                            if (current_row.Cells[0].FormattedValue.ToString() != currently_updating_group)
                            {
                                currently_updating_group = current_row.Cells[0].FormattedValue.ToString()!;
                                hit_value_index = startAlpha;
                            }
                            // With 28 members the letters run a to z and then a, b.
                            for (int i = 0; i < number_of_group_members; i++)
                            {
                                current_row.Cells[3].Value = current_row.Cells[3].Value + "," + System.Convert.ToChar(hit_value_index);
                                hit_value_index++;
                                if (hit_value_index > startAlpha + 25) { hit_value_index = startAlpha; }
                            }
                            current_row.Cells[3].Value = ((string)current_row.Cells[3].FormattedValue).TrimStart(',');
                        }
                        else
                        {
                            current_row.Cells[3].Value = HitValue_TextBox.Text;
                        }
                    }
                    #endregion

                    #region Miss Values
                    //Miss Values
                    if (!string.IsNullOrEmpty(MissValue_TextBox.Text))
                    {
                        current_row.Cells[4].Value = string.Empty;
                        if (MissValue_TextBox.Text == "ERASE")
                        {
                            for (int i = 0; i < number_of_group_members; i++)
                            {
                                current_row.Cells[4].Value += ",";
                            }
                            current_row.Cells[4].Value = ((string)current_row.Cells[4].FormattedValue).Replace(",", string.Empty);
                        }
                        else if (MissValue_TextBox.Text == "NUMBERS")
                        {
                            // Miss sequences keep their own counter and group marker, so hit and
                            // miss lists can both be generated in the same Apply.
                            if (current_row.Cells[0].FormattedValue.ToString() != lastUpdatedGroupMiss)
                            {
                                //start a new
                                lastUpdatedGroupMiss = current_row.Cells[0].FormattedValue.ToString()!;
                                miss_value_index = 1;
                            }
                            for (int i = 0; i < number_of_group_members; i++)
                            {
                                current_row.Cells[4].Value += "," + miss_value_index.ToString();
                                miss_value_index++;
                            }
                            current_row.Cells[4].Value = ((string)current_row.Cells[4].FormattedValue).TrimStart(',');
                        }
                        else if (MissValue_TextBox.Text == "ALPHABETS")
                        {
                            if (current_row.Cells[0].FormattedValue.ToString() != lastUpdatedGroupMiss)
                            {
                                //start a new
                                lastUpdatedGroupMiss = current_row.Cells[0].FormattedValue.ToString()!;
                                miss_value_index = startAlpha;
                            }
                            for (int i = 0; i < number_of_group_members; i++)
                            {
                                current_row.Cells[4].Value = current_row.Cells[4].Value + "," + System.Convert.ToChar(miss_value_index);
                                miss_value_index++;
                                if (miss_value_index > startAlpha + 25) { miss_value_index = startAlpha; }
                            }
                            current_row.Cells[4].Value = ((string)current_row.Cells[4].FormattedValue).TrimStart(',');
                        }
                        else
                        {
                            current_row.Cells[4].Value = MissValue_TextBox.Text;
                        }
                    }
                    #endregion

                    #region NA Values
                    //NA Values
                    if (!string.IsNullOrEmpty(NAValue_TextBox.Text))
                    {
                        current_row.Cells[5].Value = string.Empty;
                        // N/A and expected value have no sequence keywords. ERASE empties the
                        // cell, and other text is copied whole into the cell rather than repeated
                        // per member.
                        if (NAValue_TextBox.Text == "ERASE")
                        {
                            for (int i = 0; i < number_of_group_members; i++)
                            {
                                current_row.Cells[5].Value += ",";
                            }
                            current_row.Cells[5].Value = ((string)current_row.Cells[5].FormattedValue).Replace(",", string.Empty);
                        }
                        else
                        {
                            current_row.Cells[5].Value = NAValue_TextBox.Text;
                        }
                    }
                    #endregion

                    #region Expected Value
                    //Expected Value
                    if (!string.IsNullOrEmpty(ExpectedValue_TextBox.Text))
                    {
                        current_row.Cells[8].Value = string.Empty;
                        if (ExpectedValue_TextBox.Text == "ERASE")
                        {
                            for (int i = 0; i < number_of_group_members; i++)
                            {
                                current_row.Cells[8].Value += ",";
                            }
                            current_row.Cells[8].Value = ((string)current_row.Cells[8].FormattedValue).Replace(",", string.Empty);
                        }
                        else
                        {
                            current_row.Cells[8].Value = ExpectedValue_TextBox.Text;
                        }
                    }
                    #endregion


                    if (!string.IsNullOrEmpty(BorderPercentage_TextBox.Text))
                    {
                        // Every entry of the existing list is replaced, so the member count in the
                        // cell is kept: 20,22,24 with input 18 becomes 18,18,18, and a single 20
                        // becomes 18.
                        string[] bpValues = current_row.Cells[9].FormattedValue.ToString().Split(',');
                        if (bpValues.Length == 0)
                        {
                            current_row.Cells[9].Value = BorderPercentage_TextBox.Text;
                        }
                        else
                        {
                            for (int i = 0; i < bpValues.Length; i++)
                            {
                                bpValues[i] = BorderPercentage_TextBox.Text;
                            }
                            current_row.Cells[9].Value = string.Join(",", bpValues);
                        }
                    }

                    if (!string.IsNullOrEmpty(BoxWidth_TextBox.Text))
                    {
                        // Box sizes and fill percentages follow the same replace-each-entry rule.
                        // The text is not parsed here, so SaveSettings decides whether it is
                        // usable.
                        string[] widthValues = current_row.Cells[10].FormattedValue.ToString().Split(',');
                        if (widthValues.Length == 0)
                        {
                            current_row.Cells[10].Value = BoxWidth_TextBox.Text;
                        }
                        else
                        {

                            for (int i = 0; i < widthValues.Length; i++)
                            {
                                widthValues[i] = BoxWidth_TextBox.Text;
                            }
                            current_row.Cells[10].Value = string.Join(",", widthValues);
                        }
                    }

                    if (!string.IsNullOrEmpty(BoxHeight_TextBox.Text))
                    {
                        string[] heightValues = current_row.Cells[11].FormattedValue.ToString().Split(',');
                        if (heightValues.Length == 0)
                        {
                            current_row.Cells[11].Value = BoxHeight_TextBox.Text;
                        }
                        else
                        {

                            for (int i = 0; i < heightValues.Length; i++)
                            {
                                heightValues[i] = BoxHeight_TextBox.Text;
                            }
                            current_row.Cells[11].Value = string.Join(",", heightValues);
                        }
                    }

                    if (!string.IsNullOrEmpty(MinFillPercentage_TextBox.Text))
                    {
                        string[] minValues = current_row.Cells[12].FormattedValue.ToString().Split(',');
                        if (minValues.Length == 0)
                        {
                            current_row.Cells[12].Value = MinFillPercentage_TextBox.Text;
                        }
                        else
                        {

                            for (int i = 0; i < minValues.Length; i++)
                            {
                                minValues[i] = MinFillPercentage_TextBox.Text;
                            }
                            current_row.Cells[12].Value = string.Join(",", minValues);
                        }
                    }

                    if (!string.IsNullOrEmpty(MaxFillPercentage_TextBox.Text))
                    {
                        string[] maxValues = current_row.Cells[13].FormattedValue.ToString().Split(',');
                        if (maxValues.Length == 0)
                        {
                            current_row.Cells[13].Value = MaxFillPercentage_TextBox.Text;
                        }
                        else
                        {

                            for (int i = 0; i < maxValues.Length; i++)
                            {
                                maxValues[i] = MaxFillPercentage_TextBox.Text;
                            }
                            current_row.Cells[13].Value = string.Join(",", maxValues);
                        }
                    }

                    if (!string.IsNullOrEmpty(QuestionableFillPercentage_TextBox.Text))
                    {
                        string[] questionableValues = current_row.Cells[14].FormattedValue.ToString().Split(',');
                        if (questionableValues.Length == 0)
                        {
                            current_row.Cells[14].Value = QuestionableFillPercentage_TextBox.Text;
                        }
                        else
                        {

                            for (int i = 0; i < questionableValues.Length; i++)
                            {
                                questionableValues[i] = QuestionableFillPercentage_TextBox.Text;
                            }
                            current_row.Cells[14].Value = string.Join(",", questionableValues);
                        }
                    }

                    DataGridViewCheckBoxCell hideZoneCheckbox = (DataGridViewCheckBoxCell)current_row.Cells[15];

                    // Hide takes priority if both boxes were checked, though their handlers keep
                    // at most one checked.
                    if (HideZoneRectangles_CheckBox.Checked)
                    {
                        hideZoneCheckbox.Value = CheckState.Checked;
                    }
                    else if (ShowZoneRectangles_CheckBox.Checked)
                    {
                        hideZoneCheckbox.Value = CheckState.Unchecked;
                    }

                    if (ResetGroupName_CheckBox.Checked)
                    {
                        // The name becomes the displayed group number. Group numbers differ on
                        // every row, so the reset names are unique too.
                        current_row.Cells[1].Value = current_row.Cells[0].FormattedValue;
                    }
                }
            }

            //clear the inputs
            HitValue_TextBox.Text = string.Empty;
            // Clearing the panel also unchecks both zone boxes. Their handlers run on the change
            // but find nothing left to uncheck.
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
        /// A value is valid when Int32Range.TryParse returns a range rather than null.
        /// </summary>
        private bool TestValidHits(string string_value)
        {
            _logger.LogInformation("Testing Valid Hits");
            return PriraTor.Collections.Int32Range.TryParse(string_value) != null;
        }

        private bool TestConfirmHits(string string_value)
        {
            _logger.LogInformation("Testing Confirm Hits");
            return PriraTor.Collections.Int32Range.TryParse(string_value) != null;
        }

        /// <summary>
        /// A name is valid when it is non-empty and differs from the name cell of every other row.
        /// The cell being edited is taken to be the first selected cell and is skipped. Any
        /// exception counts as invalid.
        /// </summary>
        private bool TestGroupName(string string_value)
        {
            try
            {
                if (!string.IsNullOrEmpty(string_value))
                {
                    foreach (DataGridViewRow current_row in Group_DataGridView.Rows)
                    {
                        DataGridViewCell current_cell = current_row.Cells[1];
                        // Compares cell objects, not text, so the edited cell is skipped even when
                        // its name is unchanged.
                        if (current_cell != Group_DataGridView.SelectedCells[0]) //the current row is not the update row
                        {
                            if (current_cell.FormattedValue.ToString() == string_value)
                            {
                                _logger.LogInformation("Duplicate Found");
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }
        #endregion



        #endregion Private Methods
    }
}
