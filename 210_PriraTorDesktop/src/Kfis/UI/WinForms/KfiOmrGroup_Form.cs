/*
 * Shows a modal dialog that edits one OMR group of a KfiConfiguration, or adds a new one, and
 * writes the edits straight back into that configuration object. ShowOmrGroupDialog stores the
 * configuration and group index, then hands SetupForm to the dialog helper. SetupForm fills the
 * member list and the validation choices, then loads the group's values into the controls. OK runs
 * SaveSettings, which checks both hit ranges, appends a group when the index is one past the end,
 * and copies the per-member hit, miss and NA values back onto the fields. Rename Fields changes
 * checked members' field names on the configuration at once, and records those numbers for the
 * caller.
 */
using PriraTor.Desktop.Common;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Windows.WinForms.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Media;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PriraTor.Collections;
using PriraTor.Kfis;
using System.Linq;
using PriraTor.Desktop.UI.WinForms.Controls;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiOmrGroup_Form : FenveTia
    {
		/// <summary>
		/// Configuration being edited; it is changed in place, so renames and saved settings reach
		/// the caller through this shared object.
		/// </summary>
		private KfiConfiguration _kfi;
		/// <summary>
		/// Zero-based index of the group. A value equal to the current group count means a new
		/// group.
		/// </summary>
		private int _groupIndex;
		/// <summary>
		/// Row count passed in by the caller. It limits which renamed members are reported back;
		/// the short overload passes -1, so none are reported.
		/// </summary>
		private int _kfiGridRows;
		/// <summary>
		/// One-based member numbers renamed in the last Rename Fields run, paired by position with
		/// _renamedMemberNames.
		/// </summary>
		private List<int> _renamedMembers = new List<int>();
		private List<string> _renamedMemberNames = new List<string>();

		public KfiOmrGroup_Form(AppContext app_context, ILogger logger) 
			: base(app_context, logger)
		{
			InitializeComponent();
		}

		#region Events
		private void Rename_Fields_Button_Click(object sender, EventArgs e)
        {
            // An empty Start At box is treated as "1", and the box is updated so the user sees the
            // value used.
            StartAt_Textbox.Text = string.IsNullOrEmpty(StartAt_Textbox.Text) ? "1" : StartAt_Textbox.Text;
            ChangeMemberNames(StartAt_Textbox.Text);
        }
        private void OK_Button_Click(object sender, EventArgs e)
        {
            // A failed save keeps the dialog open with the user's input, so they can correct the
            // field that was focused.
            if (!SaveSettings())
            {
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void StartAt_Textbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            //Regex pattern - only digits, A-Z, a-z, backspace, tab
            string pattern = @"^[\da-zA-Z\u0008\u0009]$";

            // The pattern accepts a single letter, digit, backspace or tab. Once the box holds one
            // character, every key except backspace (code 8) is rejected. That keeps Start At at
            // one character: typing "1" then "2" beeps and leaves "1".
            if (!Regex.IsMatch(e.KeyChar.ToString(), pattern) 
                || 
                (StartAt_Textbox.Text.Length > 0 && e.KeyChar != 8))
            {
                SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }
        private void IgnoreIf_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Loading sets the checkbox in code, so this guard stops the change handler from
            // running mid-load. LoadGroupMemberDetails calls EnableDisableProcessActions itself
            // once it finishes.
            if (!_isLoading)
            {
                EnableDisableProcessActions();
            }
        }

		#endregion

		public DialogResult ShowOmrGroupDialog(IWin32Window owner, KfiConfiguration kfi, int group_index)
        {
            // Uses -1 as the grid row count, so no renamed member can pass the row check in
            // ChangeMemberNames, and both out arrays are discarded.
            return ShowOmrGroupDialog(owner,kfi,group_index,out _, out _, -1);
        }
        /// <summary>
        /// The out arrays start empty and are filled only when the dialog closes with OK. A
        /// group_index of -1 returns Cancel without showing anything.
        /// </summary>
        public DialogResult ShowOmrGroupDialog(IWin32Window owner,KfiConfiguration kfi, int group_index, out int[] renamed_members, out string[] renamed_member_names, int kfi_grid_rowcount)
        {
            _kfi = kfi;
            renamed_member_names = Array.Empty<string>();
            renamed_members = Array.Empty<int>();

            if (group_index != -1)
            {
                _groupIndex = group_index;
                _kfiGridRows = kfi_grid_rowcount;

                // SetupForm is handed over as the setup callback and runs before the user sees the
                // dialog.
                var dialog_result = ShowOIDialog(owner,SetupForm, null);

                if (dialog_result == DialogResult.OK)
                {
                    renamed_member_names = _renamedMemberNames.ToArray();
                    renamed_members = _renamedMembers.ToArray();
                }

                return dialog_result;
            }

            return DialogResult.Cancel;
        }
        private bool SetupForm()
        {
            try
            {
                Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Group Settings";


                FillListView();
                // The item order must match the GroupValueValidations enum order. Load and save
                // convert between SelectedIndex and the enum by a plain integer cast.
                ValueValidation_ComboBox.Items.AddRange(new[] {"(none)","Numeric Range"});
				LoadGroupMemberDetails();
                return true;
            }
            catch (Exception ex)
            {
                // Setup errors are logged and reported as false rather than thrown.
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

		private bool _isLoading;
        /// <summary>
        /// Loads an existing group when _groupIndex is inside OmrGroups. Otherwise it shows
        /// defaults for a new group, named from OmrGroupDefaultName plus the one-based index; for
        /// example, index 3 gives a name ending in "4".
        /// </summary>
        private void LoadGroupMemberDetails()
        {
	        _isLoading = true;
			try
            {
                if (_groupIndex < _kfi.OmrGroups.Count)
                {
                    Name_TextBox.Text = _kfi.GroupNameOrDefault(_groupIndex);
                    SelectMembers();

                    ValidOmrHits validen = new ValidOmrHits(_kfi, _kfi.OmrGroups[_groupIndex], _logger);
                    ValidHits_TextBox.Text = validen.ValueOrDefault();
                    ConfirmHits_TextBox.Text = _kfi.OmrGroups[_groupIndex].ConfirmHits;
                    var member_indexes = _kfi.OmrMembersFor(_groupIndex);
                    for (int m = 0; m < member_indexes.Count; ++m)
                    {
	                   // Group member numbers are one-based, while Fields is zero-based.
	                   var field_index = member_indexes[m] - 1;
                        var kfi_field = _kfi.Fields[field_index];
                        _logger.LogInformation($"Loading Hit Value for field {field_index}");
                        // Each value gets a leading comma, and the first comma is removed after
                        // the loop. Hit values "1" and "2" build ",1,2", which becomes "1,2".
                        // SaveSettings splits this text by position in the same member order.
                        OMRBoxHitValues_TextBox.Text += ","+ kfi_field.HitValue;
                        _logger.LogDebug("Miss Value "+ kfi_field.MissValue);

                        OMRBoxMissValues_TextBox.Text += "," + kfi_field.MissValue;
                        OMRBoxNAValues_TextBox.Text += "," + kfi_field.NAValue;
                    }
                    if (OMRBoxHitValues_TextBox.Text.StartsWith(","))
                    {
                        OMRBoxHitValues_TextBox.Text = OMRBoxHitValues_TextBox.Text.Substring(1);
                    }
                    if (OMRBoxMissValues_TextBox.Text.StartsWith(","))
                    {
                        OMRBoxMissValues_TextBox.Text = OMRBoxMissValues_TextBox.Text.Substring(1);
                    }
                    if (OMRBoxNAValues_TextBox.Text.StartsWith(","))
                    {
                        OMRBoxNAValues_TextBox.Text = OMRBoxNAValues_TextBox.Text.Substring(1);
                    }
					
					
                    ExpectedAnswer_TextBox.Text = _kfi.OmrGroups[_groupIndex].ExpectedGroupAnswer;
                    ReplaceGroupOutputWithNAValues_Checkbox.Checked = _kfi.OmrGroups[_groupIndex].ReplaceGroupOutputWithNAValues;
                    ValueValidation_ComboBox.SelectedIndex = (int)_kfi.OmrGroups[_groupIndex].ValueValidation;

					// Only IgnoreIf actions are shown and edited here, and the checkbox is ticked
					// when at least one exists. Actions of other types in the group are not loaded
					// into the grid.
					var actions = _kfi.OmrGroups[_groupIndex].ProcessActions.Where(action => action.ActionType == FieldActionTypes.IgnoreIf);
                    var action_type = actions.Any(item => item.ActionType == FieldActionTypes.IgnoreIf) ? FieldActionTypes.IgnoreIf : FieldActionTypes.None;

                    IgnoreGroupValidationIf_CheckBox.Enabled = true;
					IgnoreGroupValidationIf_CheckBox.Checked = action_type == FieldActionTypes.IgnoreIf;
					
                    // The field count is passed along with the actions, presumably so the grid can
                    // offer field choices up to that count.
                    ProcessActions_GridView.SetRows(_kfi, actions, _kfi.Fields.Count);

                    EnableDisableProcessActions();
                }
                else
                {
                    Name_TextBox.Text = $"{_kfi.OmrGroupDefaultName}{_groupIndex + 1}";
                    ValidHits_TextBox.Text = _kfi.OmrGroupValidHits;
                    ConfirmHits_TextBox.Text = string.Empty;
                    OMRBoxHitValues_TextBox.Text = string.Empty;
                    OMRBoxMissValues_TextBox.Text = string.Empty;
                    OMRBoxNAValues_TextBox.Text = string.Empty;
                    ExpectedAnswer_TextBox.Text = string.Empty;
                    ReplaceGroupOutputWithNAValues_Checkbox.Checked = false;
                    ValueValidation_ComboBox.SelectedIndex = 0;
					// For a new group the IgnoreIf checkbox and the grid stay disabled, so no
					// process actions can be entered until the group has been saved once.
					IgnoreGroupValidationIf_CheckBox.Enabled = false;
                    ProcessActions_GridView.Enabled = false;
                    
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            finally
            {
	            _isLoading = false;
            }
        }
        private void FillListView()
        {
            try
            {
                // Lists every field of the configuration as "number. name", in field order. The
                // list position plus one is the member number used by SelectMembers and
                // SaveMembers.
                string[] member_list = GetFieldList(_kfi.Fields.Count, false);
                Members_ListView.Fill(member_list, true);
            }
            catch (Exception ex)
            {

                _logger.LogError("{ex}", ex);
            }
        }
        private string[] GetFieldList(int current_field_number, bool include_none)
        {
            // Reserves one slot more than the field count, leaving room for a leading "(None)"
            // entry, and at least one slot even when the count is zero.
            var memberList = new string[Math.Max(current_field_number + 1,1)];
            int j = 0;

            if (include_none)
            {
                memberList[0] = "(None)";
                j = 1;
            }

            for (int i = 0; i < current_field_number; i++)
            {
                if (i < _kfi.Fields.Count)
                {
                    var field = _kfi.Fields[i];
                    if (field != null)
                    {
                        // When "(None)" takes slot 0, each field moves down by one slot, so field
                        // i lands at i + j.
                        memberList[i + j] = $"{i + 1}. {field.Name}";
                    }
                }
            }
            return memberList;
        }
        private void SelectMembers()
        {
            List<int> members = _kfi.OmrGroups[_groupIndex].Members;
            if (members != null)
            {
                for (int i = 0; i < members.Count; i++)
                {
                    // sanity check
                    if ((members[i] <= Members_ListView.Items.Count) && (Members_ListView.Items[members[i] - 1] != null))
                    {
                        Members_ListView.Items[members[i] - 1].Checked = true;
                    }
                }
            }
        }
        /// <summary>
        /// Gives checked members consecutive names starting from start_from. Digit starts count up
        /// numerically: "8" over three checked items gives 8, 9, 10. Letter starts move to the next
        /// character code and wrap Z to A and z to a, so "Y" gives Y, Z, A.
        /// </summary>
        private void ChangeMemberNames(string start_from)
        {
            string temp_name = start_from;
            // Only the starting value must be one character; later names may grow longer, such as
            // "10".
            if (temp_name.Length == 1)
            {
                if (Members_ListView.CheckedItems.Count > 0)
                {
                    // Each successful run replaces the previous rename record, so only the latest
                    // run is returned to the caller.
                    _renamedMembers = new List<int>();
                    _renamedMemberNames = new List<string>();

                    for (int i = 0; i < Members_ListView.Items.Count; i++)
                    {
                        if (Members_ListView.Items[i].Checked)
                        {
                            Members_ListView.Items[i].Text = $"{i + 1}. {temp_name}";
                            // Field names on the configuration change right away. They are not
                            // reverted if the dialog is cancelled.
                            _kfi.Fields[i].Name = temp_name.ToString();
                            // Only members whose one-based number is below _kfiGridRows are
                            // recorded. With 5 grid rows, members 1 to 4 are reported and member 5
                            // is not.
                            if (i+1 <= _kfiGridRows-1)
                            {
                                _renamedMembers.Add(i + 1);
                                _renamedMemberNames.Add((temp_name));
                            }

                            if (uint.TryParse(temp_name, out uint numeric_name))
                            {
                                temp_name = $"{++numeric_name}";
                            }
                            else
                            {
                                if (temp_name == "Z") { temp_name = "A"; continue; }
                                if (temp_name == "z") { temp_name = "a"; continue; }
                                temp_name = char.ConvertFromUtf32(Convert.ToInt32(temp_name.ToCharArray()[0]) + 1);
                            }
                        }
                    }
                }
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Start At: must be a value from 1 to 9 or A to Z. Please change your value and try again.", "Invalid entry");
	            _logger.LogInformation($"Start At length: {temp_name.Length}");
            }
        }
        private bool SaveSettings()
        {
            bool settings_saved = false;
            try
            {
				// A blank Valid Hits box is saved as "1".
				FormUtil.SetTextBoxIfBlank(ValidHits_TextBox, "1");
				ConfirmHits_TextBox.Text = ConfirmHits_TextBox.Text.Trim();
                // Int32Range.TryParse returns null for text it cannot read as a range. Each null
                // case below gets its own warning and moves focus to the offending box.
                int[] hits = Int32Range.TryParse(ValidHits_TextBox.Text);
                int[] confirmHits = Int32Range.TryParse(ConfirmHits_TextBox.Text);

                if (hits != null)
                {
                    if (confirmHits != null)
                    {
                        // Valid Hits and Confirm Hits must not overlap. Valid "1" with Confirm
                        // "1-2" shares 1, so the save is refused and 1 is listed to the user.
                        var copied_hits = hits.Intersect(confirmHits);
                        if (!copied_hits.Any())
                        {
	                        settings_saved = true;
	                        _logger.LogInformation($"Group: {_groupIndex} OMRGroupCount: {_kfi.OmrGroups.Count}");
	                        // This must be decided before AddGroup runs. After the append, the
	                        // count no longer equals _groupIndex, and the new group is reachable
	                        // through that same index.
	                        bool creating_new_group = CreatingNewGroup();
	                        if (creating_new_group)
	                        {
		                        KfiOmrGroupConfiguration empty_group = new KfiOmrGroupConfiguration();
		                        _kfi.AddGroup(empty_group);
	                        }

	                        _kfi.UpdateGroupName(_groupIndex, Name_TextBox.Text);
	                        ValidOmrHits validator = new ValidOmrHits(_kfi, _kfi.OmrGroups[_groupIndex], _logger);
	                        validator.SetValueOrResetIfDefault(ValidHits_TextBox.Text);
	                        _kfi.OmrGroups[_groupIndex].ConfirmHits = ConfirmHits_TextBox.Text;
	                        SaveMembers();
	                        List<int> field_indexes = _kfi.OmrGroups[_groupIndex].Members;
	                        string[] hit_values = OMRBoxHitValues_TextBox.Text.Split(',');
	                        string[] miss_values = OMRBoxMissValues_TextBox.Text.Split(',');
	                        string[] na_values = OMRBoxNAValues_TextBox.Text.Split(',');
	                        // For a new group, an empty value box leaves the fields' existing
	                        // values alone. For an existing group the box is always applied: an
	                        // empty box splits into one empty string, which is written to the
	                        // first member only.
	                        bool wants_hit_values = !creating_new_group ||
	                                                !string.IsNullOrEmpty(OMRBoxHitValues_TextBox.Text);
	                        bool wants_miss_values = !creating_new_group ||
	                                                 !string.IsNullOrEmpty(OMRBoxMissValues_TextBox.Text);
	                        bool wants_na_values = !creating_new_group ||
	                                               !string.IsNullOrEmpty(OMRBoxNAValues_TextBox.Text);

	                        if (field_indexes != null)
	                        {
		                        // Values are matched to members by position. With members [2,5]
		                        // and hit text "X,Y", field 2 gets X and field 5 gets Y. Values
		                        // beyond the member count are ignored, and members without a value
		                        // keep theirs.
		                        for (int i = 0; i < field_indexes.Count; i++)
		                        {
			                        int list_field_index = field_indexes[i] - 1;
			                        // Member numbers outside the field list are logged and
			                        // skipped, so one stale member does not stop the rest from
			                        // saving.
			                        if (list_field_index >= 0 && list_field_index < _kfi.Fields.Count)
			                        {
				                        if (wants_hit_values && i < hit_values.Length)
				                        {
					                        _kfi.Fields[list_field_index].HitValue = hit_values[i];
				                        }

				                        if (wants_miss_values && i < miss_values.Length)
				                        {
					                        _kfi.Fields[list_field_index].MissValue = miss_values[i];
				                        }

				                        if (wants_na_values && i < na_values.Length)
				                        {
					                        _kfi.Fields[list_field_index].NAValue = na_values[i];
				                        }
			                        }
			                        else
			                        {
				                        _logger.LogWarning($"Field #{list_field_index + 1} does not exist in the collection");
			                        }
		                        }
		                        _kfi.OmrGroups[_groupIndex].ExpectedGroupAnswer = ExpectedAnswer_TextBox.Text;
		                        _kfi.OmrGroups[_groupIndex].ReplaceGroupOutputWithNAValues =
			                        ReplaceGroupOutputWithNAValues_Checkbox.Checked;
		                        _kfi.OmrGroups[_groupIndex].ValueValidation =
			                        (GroupValueValidations)ValueValidation_ComboBox.SelectedIndex;

		                        var actionType = IgnoreGroupValidationIf_CheckBox.Checked
			                        ? FieldActionTypes.IgnoreIf
			                        : FieldActionTypes.None;
		                        // With the checkbox cleared, the rows are requested as
		                        // FieldActionTypes.None. The group's ProcessActions is replaced
		                        // entirely by what the grid returns.
		                        var gridRows = ProcessActions_GridView.GetRows(actionType);
		                        _kfi.OmrGroups[_groupIndex].ProcessActions = gridRows.ToList();
		                        SaveMembers();
	                        }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser($"Confirm Hits '{ConfirmHits_TextBox.Text}' cannot contain the following values which have also been set as Valid Hits: '{string.Join(",", copied_hits.Select(dh => dh.ToString()))}'", "Invalid Confirm Hits Range");
                            ConfirmHits_TextBox.Focus();
                        }
                    }
                    else
                    {
                        //wrong range
                        LoggingNotification.LogWarningAndShowUser("'" + ConfirmHits_TextBox.Text + "' is not a valid range.\n(Example ranges include '0-2' or '0,1,3-4')", "Invalid range");
                        ConfirmHits_TextBox.Focus();
                    }
                }
                else
                {
                    //wrong range
                    LoggingNotification.LogWarningAndShowUser("'" + ValidHits_TextBox.Text + "' is not a valid range.\n(Example ranges include '0-2' or '0,1,3-4')", "Invalid range");
                    ValidHits_TextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
            return settings_saved;
        }

        private bool CreatingNewGroup()
        {
            // True only when the index is exactly one past the last group. LoadGroupMemberDetails
            // treats any index at or beyond the count as new.
            return _groupIndex == _kfi.OmrGroups.Count;
        }

		/// <summary>
		/// Replaces the group's member list with the one-based numbers of the checked items, in
		/// list order. With nothing checked it stores an empty list, not null.
		/// </summary>
		private void SaveMembers()
        {
            // Get index's of the slected members from the listview and add one to them
            var selected_indicies = new List<int>();
            if (Members_ListView.CheckedItems.Count > 0)
            {
                for (int i = 0; i < Members_ListView.Items.Count; i++)
                {
                    if (Members_ListView.Items[i].Checked)
                    {
                       selected_indicies.Add(i+1);
                    }
                }
            }

            _kfi.OmrGroups[_groupIndex].Members = selected_indicies;
        }

		/// <summary>
		/// The grid can be edited only while the IgnoreIf checkbox is ticked.
		/// </summary>
		private void EnableDisableProcessActions()
		{
			var enable = IgnoreGroupValidationIf_CheckBox.Checked;
			ProcessActions_GridView.Enabled = enable;
		}
	}
}
