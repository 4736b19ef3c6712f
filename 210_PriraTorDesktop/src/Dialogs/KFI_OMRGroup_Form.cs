/*
 * Edits one OMR group of a KfiConfiguration in place: its member fields, name, valid and confirm
 * hit ranges, per-member hit, miss and NA values, expected answer, value validation and skip-if
 * actions. ShowOmrGroupDialog stores the configuration, group index and grid row count, then shows
 * the form with SetupForm as the setup callback, which fills the member list and combo box before
 * loading the group's current values. OK runs SaveSettings, which validates the ranges and writes
 * everything back into the configuration, and the dialog closes only if that returns true. Rename
 * Fields writes new names into the configuration's fields as soon as it is clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Desktop.Controls;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Kfis;
using PriraTor.Primitives;
using PriraTor.Windows.WinForms.Extensions;
using Microsoft.Extensions.Logging;
using LoggerExtensions = Microsoft.Extensions.Logging.LoggerExtensions;

namespace PriraTor.Desktop.Dialogs
{
    // ReSharper disable once InconsistentNaming
    internal partial class KFI_OMRGroup_Form : FenveTia
    {
        /// <summary>
        /// Configuration being edited; every change in this form is written straight into its
        /// groups and fields.
        /// </summary>
        private KfiConfiguration _kfi;
        /// <summary>
        /// Zero-based index into OmrGroups; a value equal to the group count means a new group is
        /// being created.
        /// </summary>
        private int _groupIndex;
        /// <summary>
        /// One-based field numbers renamed by ChangeMemberNames, kept parallel to
        /// _renamedMemberNames; both stay null until a rename with checked members happens.
        /// </summary>
        private List<int> _renamedMembers;
        private List<string> _renamedMemberNames;
        /// <summary>
        /// Caller's grid row count; a rename is recorded only for field numbers up to this value
        /// minus one, so -1 records none.
        /// </summary>
        private int _kfiGridRows;
        /// <summary>
        /// Set while LoadGroupMemberDetails assigns control values, so the checkbox handler does
        /// not react to those assignments.
        /// </summary>
        private bool _isLoading;

        public KFI_OMRGroup_Form(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger) => InitializeComponent();

        private void Rename_Fields_Button_Click(object sender, System.EventArgs e)
        {
            // An empty Start At is treated as "1" and written back so the user sees the value
            // used.
            StartAt_Textbox.Text = string.IsNullOrEmpty(StartAt_Textbox.Text) ? "1" : StartAt_Textbox.Text;
            ChangeMemberNames(StartAt_Textbox.Text);
        }

        private void OK_Button_Click(object sender, System.EventArgs e)
        {
            // On a validation failure SaveSettings has already warned the user and focused the
            // offending box, so the dialog stays open.
            if (!SaveSettings())
            {
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void StartAt_Textbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Allows a digit, an ASCII letter, backspace (8) or tab (9); once the box holds a
            // character only backspace is accepted, keeping typed input to one character. For
            // example, with "A" present, typing "B" beeps and is discarded.
            const string pattern = @"^[\da-zA-Z\u0008\u0009]$";
            if (!Regex.IsMatch(e.KeyChar.ToString(), pattern) || (StartAt_Textbox.Text.Length > 0 && e.KeyChar != 8))
            {
                SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }

        private void IgnoreIf_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // LoadGroupMemberDetails calls EnableDisableProcessActions itself after loading, so
            // the handler is skipped during loading.
            if (!_isLoading)
            {
                EnableDisableProcessActions();
            }
        }

        public DialogResult ShowOmrGroupDialog(IWin32Window owner, KfiConfiguration kfi, int group_index)
        {
            // No rename results are wanted here, and a row count of -1 means no rename is ever
            // recorded.
            string[] renamed_member_names = null;
            int[] renamed_members = null;
            return ShowOmrGroupDialog(owner, kfi, group_index, ref renamed_members, ref renamed_member_names, -1);
        }

        public DialogResult ShowOmrGroupDialog(IWin32Window owner, KfiConfiguration kfi, int group_index, ref int[] renamed_members,
            ref string[] renamed_member_names, int kfi_grid_rowcount)
        {
            var result = DialogResult.Cancel;
            _kfi = kfi;
            // A group index of -1 returns Cancel without showing the form.
            if (group_index == -1)
            {
                return result;
            }
            _groupIndex = group_index;
            _kfiGridRows = kfi_grid_rowcount;
            result = ShowOIDialog(owner, SetupForm, null);
            // The ref arrays are overwritten only on OK; they become null when no rename with
            // checked members happened.
            if (result == DialogResult.OK)
            {
                renamed_member_names = _renamedMemberNames?.ToArray();
                renamed_members = _renamedMembers?.ToArray();
            }
            return result;
        }

        private bool SetupForm()
        {
            try
            {
                Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Group Settings";
                // The list view must be filled before LoadGroupMemberDetails, because
                // SelectMembers checks its items by position.
                FillListView();
                // SaveSettings casts SelectedIndex straight to GroupValueValidations, so these
                // items must stay in the enum's order.
                ValueValidation_ComboBox.Items.AddRange(new object[]
                {
                    "(none)",
                    "Numeric Range"
                });
                LoadGroupMemberDetails();
                return true;
            }
            catch (System.Exception e)
            {
                _logger.LogError(e, e.ToString());
                // A false result reports to the caller that setup failed; the exception has
                // already been logged.
                return false;
            }
        }

        private void LoadGroupMemberDetails()
        {
            _isLoading = true;
            try
            {
                // An index below the group count loads an existing group; otherwise defaults for a
                // new group are shown.
                if (_groupIndex < _kfi.OmrGroups.Count)
                {
                    Name_TextBox.Text = _kfi.GroupNameOrDefault(_groupIndex);
                    SelectMembers();

                    var should_validate_ranges = new ValidOmrHits(_kfi, _kfi.OmrGroups[_groupIndex], _logger);
                    ValidHits_TextBox.Text = should_validate_ranges.ValueOrDefault();
                    
                    ConfirmHits_TextBox.Text = _kfi.OmrGroups[_groupIndex].ConfirmHits;

                    // Member numbers are one-based, hence the minus one when indexing Fields.
                    var members = _kfi.OmrMembersFor(_groupIndex);
                    for (var h = 0; h < members.Count; h++)
                    {
                        var member = members[h] - 1;
                        var field = _kfi.Fields[member];
                        _logger.LogInformation($"Loading Hit Value for field {member}");
                        // Each value is appended with a leading comma and the first comma is
                        // stripped afterwards. For example, two members with hit values "1" and
                        // "0" give ",1,0", then "1,0". An empty first value survives as a leading
                        // empty entry, so ",,1" becomes ",1".
                        OMRBoxHitValues_TextBox.Text += "," + field.HitValue;
                        _logger.LogDebug("Miss Value " + field.MissValue);
                        OMRBoxMissValues_TextBox.Text += "," + field.MissValue;
                        OMRBoxNAValues_TextBox.Text += "," + field.NAValue;
                    }
                    if (OMRBoxHitValues_TextBox.Text.StartsWith(",")) { OMRBoxHitValues_TextBox.Text = OMRBoxHitValues_TextBox.Text.Substring(1); }
                    if (OMRBoxMissValues_TextBox.Text.StartsWith(",")) { OMRBoxMissValues_TextBox.Text = OMRBoxMissValues_TextBox.Text.Substring(1); }
                    if (OMRBoxNAValues_TextBox.Text.StartsWith(",")) { OMRBoxNAValues_TextBox.Text = OMRBoxNAValues_TextBox.Text.Substring(1); }
                    ExpectedAnswer_TextBox.Text = _kfi.OmrGroups[_groupIndex].ExpectedGroupAnswer;
                    ReplaceGroupOutputWithNAValues_Checkbox.Checked =
                        _kfi.OmrGroups[_groupIndex].ReplaceGroupOutputWithNAValues;
                    ValueValidation_ComboBox.SelectedIndex = (int) _kfi.OmrGroups[_groupIndex].ValueValidation;
                    // Only SkipIf actions are loaded; the skip checkbox is checked exactly when at
                    // least one exists.
                    var group_actions =
                        _kfi.OmrGroups[_groupIndex]
                            .ProcessActions.Where(action => action.ActionType == FieldActionTypes.SkipIf);
                    var should_skip_group_validation = group_actions.Any(item => item.ActionType == FieldActionTypes.SkipIf)
                        ? FieldActionTypes.SkipIf
                        : FieldActionTypes.None;
                    IgnoreGroupValidationIf_CheckBox.Enabled = true;
                    IgnoreGroupValidationIf_CheckBox.Checked = should_skip_group_validation == FieldActionTypes.SkipIf;
                    ProcessActions_GridView.SetRows(_kfi, group_actions, _kfi.Fields.Count);
                    // Called explicitly because _isLoading blocks the checkbox handler.
                    EnableDisableProcessActions();
                }
                else
                {
                    // A new group at index 2 is named with the default group name followed by "3".
                    Name_TextBox.Text = $@"{_kfi.OmrGroupDefaultName}{_groupIndex + 1}";
                    ValidHits_TextBox.Text = _kfi.OmrGroupValidHits;
                    ConfirmHits_TextBox.Text = string.Empty;
                    OMRBoxHitValues_TextBox.Text = string.Empty;
                    OMRBoxMissValues_TextBox.Text = string.Empty;
                    OMRBoxNAValues_TextBox.Text = string.Empty;
                    ExpectedAnswer_TextBox.Text = string.Empty;
                    ReplaceGroupOutputWithNAValues_Checkbox.Checked = false;
                    ValueValidation_ComboBox.SelectedIndex = 0;
                    // Skip-if actions cannot be edited until the group exists.
                    IgnoreGroupValidationIf_CheckBox.Enabled = false;
                    ProcessActions_GridView.Enabled = false;
                }
            }
            catch (System.Exception e)
            {
                // Load errors are logged and not rethrown, so the form still opens with whatever
                // values were set.
                _logger.LogError(e, e.ToString());
            } finally
            {
                _isLoading = false;
            }
        }

        private void FillListView()
        {
            try
            {
                var field_list = GetFieldList(_kfi.Fields.Count, false);
                Members_ListView.Fill(field_list, true, false);
            }
            catch (System.Exception e)
            {
                _logger.LogError(e, e.ToString());
            }
        }

        /// <summary>
        /// Returns "n. name" labels for the first current_field_number fields, shifted by one slot
        /// when include_none adds "(None)". With fields A and B, true gives ["(None)", "1. A", "2.
        /// B"]; false gives ["1. A", "2. B", null]. Slots for null fields are also left null.
        /// </summary>
        private string[] GetFieldList(int current_field_number, bool include_none)
        {
            var field_list = new string[Math.Max(current_field_number + 1, 1)];
            var index = 0;
            if (include_none)
            {
                field_list[0] = @"(None)";
                index = 1;
            }
            for (var i = 0; i < current_field_number; i++)
            {
                if (i >= _kfi.Fields.Count)
                {
                    continue;
                }
                var field = _kfi.Fields[i];
                if (field == null)
                {
                    continue;
                }
                field_list[i + index] = $"{i + 1}. {field.Name}";
            }
            return field_list;
        }

        private void SelectMembers()
        {
            var members = _kfi.OmrGroups[_groupIndex].Members;
            if (members == null)
            {
                return;
            }
            for (var i = 0; i < members.Count; i++)
            {
                // Member numbers larger than the list's item count are skipped.
                if (members[i] <= Members_ListView.Items.Count && Members_ListView.Items[members[i] - 1] != null)
                {
                    Members_ListView.Items[members[i] - 1].Checked = true;
                }
            }
        }

        private void ChangeMemberNames(string start_from)
        {
            var char_value = start_from;

            // Only a single starting character is accepted; later values may grow longer, since
            // the length is checked only here.
            if (char_value.Length == 1)
            {
                if (Members_ListView.CheckedItems.Count > 0)
                {
                    // Each rename starts fresh lists, replacing any earlier rename records from
                    // this dialog.
                    _renamedMembers = new List<int>();
                    _renamedMemberNames = new List<string>();
                    // Checked items are renamed in list order, each getting the current value
                    // before it is advanced.
                    for (int i = 0; i < Members_ListView.Items.Count; i++)
                    {
                        if (Members_ListView.Items[i].Checked == false)
                        {
                            continue;
                        }

                        Members_ListView.Items[i].Text = $@"{i + 1}. {char_value}";
                        _kfi.Fields[i].Name = char_value;
                        if (i + 1 <= _kfiGridRows - 1)
                        {
                            _renamedMembers.Add(i + 1);
                            _renamedMemberNames.Add(char_value);
                        }
                        // A number advances numerically, so starting at "9" gives 9, 10, 11.
                        if (uint.TryParse(char_value, out var parsed))
                        {
                            char_value = $"{(parsed + 1)}";
                        }
                        else
                        {
                            switch (char_value)
                            {
                                // Letters wrap, so starting at "Y" gives Y, Z, A, B; continue
                                // skips the code-point increment below.
                                case "Z":
                                    char_value = "A";
                                    continue;
                                case "z":
                                    char_value = "a";
                                    continue;
                            }
                            // Any other character advances to the next Unicode code point.
                            char_value = char.ConvertFromUtf32(Convert.ToInt32(char_value.ToCharArray()[0])+1).ToString();
                        }
                    }
                }
            } else
            {
                LoggingNotification.LogWarningAndShowUser("Start At: must be a value from 1 to 9 or A to Z. Please change your value and try again.", "Invalid entry");
                _logger.LogInformation($"Start At length: {char_value.Length}");
            }
        }

        private bool SaveSettings()
        {
            bool settings_saved = false;
            try
            {
                // A blank Valid Hits defaults to "1" before parsing.
                FormUtil.SetTextBoxIfBlank(ValidHits_TextBox, "1");
                ConfirmHits_TextBox.Text = ConfirmHits_TextBox.Text.Trim();
                // A null result from Int32Range.TryParse marks invalid range text.
                var int_valid_range = Int32Range.TryParse(ValidHits_TextBox.Text);
                var int_confirm_range = Int32Range.TryParse(ConfirmHits_TextBox.Text);

                if (int_valid_range == null)
                {
                    LoggingNotification.LogWarningAndShowUser($"'{ValidHits_TextBox.Text}' is not a valid range.\n(Example ranges include '0-2' or '0,1,3-4')", "Invalid range");
                    ValidHits_TextBox.Focus();
                    return false;
                }
                if (int_confirm_range == null)
                {
                    LoggingNotification.LogWarningAndShowUser($"'{ConfirmHits_TextBox.Text}' is not a valid range.\n(Example ranges include '0-2' or '0,1,3-4')", "Invalid range");
                    ConfirmHits_TextBox.Focus();
                    return false;
                }
                // A hit count cannot be both valid and needing confirmation; for example, valid
                // "1" and confirm "0-1" share 1 and are rejected.
                var intersection = int_valid_range.Intersect(int_confirm_range).ToArray();
                if (intersection.Any())
                {
                    LoggingNotification.LogWarningAndShowUser(
                        $@"Confirm Hits '{ConfirmHits_TextBox.Text}' cannot contain the following values which have also been set as Valid Hits: '{string.Join(",", intersection.Select(dh => dh.ToString()))}'",
                        "Invalid Confirm Hits Range");
                    ConfirmHits_TextBox.Focus();
                    return false;
                }
                
                settings_saved = true;
                _logger.LogInformation($"Group: {_groupIndex} OMRGroupCount: {_kfi.OmrGroups.Count}");
                // Must be checked before AddGroup, because adding the group raises the count and
                // would make this test false.
                var is_new_group = CreatingNewGroup();
                if (is_new_group)
                {
                    var group = new KfiOmrGroupConfiguration();
                    _kfi.AddGroup(group);
                }
                
                _kfi.UpdateGroupName(_groupIndex, Name_TextBox.Text);
                
                var validator = new ValidOmrHits(_kfi, _kfi.OmrGroups[_groupIndex], _logger);
                validator.SetValueOrResetIfDefault(ValidHits_TextBox.Text);
                _kfi.OmrGroups[_groupIndex].ConfirmHits = ConfirmHits_TextBox.Text;
                // Members are saved first so the value lists below line up with the currently
                // checked fields in ascending order.
                SaveMembers();
                var members = _kfi.OmrGroups[_groupIndex].Members;
                var hit_strings = OMRBoxHitValues_TextBox.Text.Split(',');
                var miss_strings = OMRBoxMissValues_TextBox.Text.Split(',');
                var na_strings = OMRBoxNAValues_TextBox.Text.Split(',');

                // An existing group always takes the typed lists; a new group takes a list only
                // when its box is non-empty, so blank boxes leave the fields' current values
                // alone.
                bool should_use_previous_hit = !is_new_group || !string.IsNullOrEmpty(OMRBoxHitValues_TextBox.Text);
                bool should_use_previous_miss = !is_new_group || !string.IsNullOrEmpty(OMRBoxMissValues_TextBox.Text);
                bool should_use_previous_na = !is_new_group || !string.IsNullOrEmpty(OMRBoxNAValues_TextBox.Text);

                if (members != null)
                    for (var i = 0; i < members.Count; i++)
                    {
                        var field = members[i] - 1;
                        if (field >= 0 && field < _kfi.Fields.Count)
                        {
                            // Values are matched by position; with members 2, 4 and 7 and hits
                            // "1,0", fields 2 and 4 are set and field 7 keeps its value.
                            if (should_use_previous_hit && i < hit_strings.Length)
                            {
                                _kfi.Fields[field].HitValue = hit_strings[i];
                            }

                            if (should_use_previous_miss && i < miss_strings.Length)
                            {
                                _kfi.Fields[field].MissValue = miss_strings[i];
                            }

                            if (should_use_previous_na && i < na_strings.Length)
                            {
                                _kfi.Fields[field].NAValue = na_strings[i];
                            }
                        }
                        else
                        {
                            _logger.LogWarning(
                                string.Format($"Field #{field + 1} does not exist in the collection"));
                        }
                    }

                _kfi.OmrGroups[_groupIndex].ExpectedGroupAnswer = ExpectedAnswer_TextBox.Text;
                _kfi.OmrGroups[_groupIndex].ReplaceGroupOutputWithNAValues =
                    ReplaceGroupOutputWithNAValues_Checkbox.Checked;
                _kfi.OmrGroups[_groupIndex].ValueValidation =
                    (GroupValueValidations) ValueValidation_ComboBox.SelectedIndex;
                var should_skip_group_validation = IgnoreGroupValidationIf_CheckBox.Checked
                    ? FieldActionTypes.SkipIf
                    : FieldActionTypes.None;
                // The group's actions are replaced entirely by the grid rows, using the action
                // type chosen by the checkbox.
                var group_action_rows = ProcessActions_GridView.GetRows(should_skip_group_validation);
                _kfi.OmrGroups[_groupIndex].ProcessActions = group_action_rows.ToList();
                }
            catch (System.Exception e)
            {
                // Exceptions are logged and not rethrown; the result is whatever settings_saved
                // held when the exception occurred.
                _logger.LogError(e, e.ToString());
            }        
            return settings_saved;
        }

        private bool CreatingNewGroup() => _groupIndex == _kfi.OmrGroups.Count;

        /// <summary>
        /// Stores the one-based numbers of checked items in list order; with none checked the group
        /// gets an empty list, never null.
        /// </summary>
        private void SaveMembers()
        {
            var members = new List<int>();

            if (Members_ListView.CheckedItems.Count > 0)
            {
                for (int i = 0; i < Members_ListView.Items.Count; i++)
                {
                    if (Members_ListView.Items[i].Checked)
                    {
                        members.Add(i + 1);
                    }
                }
            }
            _kfi.OmrGroups[_groupIndex].Members = members;
        }

        /// <summary>
        /// The actions grid is editable only while skip-if validation is checked.
        /// </summary>
        private void EnableDisableProcessActions() => ProcessActions_GridView.Enabled = IgnoreGroupValidationIf_CheckBox.Checked;
    }
}
