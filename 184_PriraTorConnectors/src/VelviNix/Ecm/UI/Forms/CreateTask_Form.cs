/*
 * Collects, in a modal dialog, a list of task-creation entries, each pairing a task with an
 * assignee and an optional deadline given as a date or a period. ShowDialog stores the caller's
 * filters, defaults and existing entries in fields, fills the grid and the editors, shows the
 * form, then writes the chosen task name, assignee ID and (on OK) the rebuilt entry array back
 * through its ref parameters. The editors above the grid hold one entry at a time: Add appends it,
 * Save overwrites the selected row, clicking a row loads it back, and Remove deletes it. The grid,
 * including its hidden columns, is the working store; _createdTasks is rebuilt from it with
 * RefreshTaskArray.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.Models;
using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms
{
	internal partial class CreateTask_Form : BaseForm
	{
		/// <summary>
		/// Supplies the window manager, list chooser and search form used to show dialogs.
		/// </summary>
		private readonly IContext _context;

		/// <summary>
		/// When null or empty, every task is offered; otherwise only tasks whose name is in this
		/// array (see IsActionDisplayable).
		/// </summary>
		private string[] _taskNamesFilter;
		/// <summary>
		/// Handed unchanged to the member search form as its name filter.
		/// </summary>
		private string[] _memberNamesFilter;
		/// <summary>
		/// Task name preselected by SetupTaskControls, including each time New is pressed.
		/// </summary>
		private string _defaultActionName;
		/// <summary>
		/// Member ID as text; it is parsed as an int before lookup, so text that does not parse
		/// leaves the assignee blank.
		/// </summary>
		private string _defaultAssigneeId;
		/// <summary>
		/// Holds the caller's entries on entry and the grid's contents after RefreshTaskArray;
		/// SetupGridControls enumerates it, so it must not be null.
		/// </summary>
		private CreateTaskOptions[] _createdTasks;
		/// <summary>
		/// Index of the selected grid row, or -1 when none; kept current by the grid's
		/// SelectionChanged and Click handlers and read by Save, Remove and the button state logic.
		/// </summary>
		private int _selectedRow = -1;

		#region Constructors

		/// <summary>
		/// InitializeComponent must run before anything else touches the controls, including the
		/// field setup done later in ShowDialog.
		/// </summary>
		internal CreateTask_Form(IContext context, IEcmClient client) : base(context.Logger, client)
		{
			InitializeComponent();
			_context = context;
		}
		#endregion
		#region Methods

		/// <summary>
		/// Returns OK, Cancel, or Abort when an exception escapes; on Abort the ref values may
		/// already be partly updated. The chosen task name and assignee ID are written back on
		/// every successful show, while created_tasks is replaced only on OK.
		/// </summary>
		internal DialogResult ShowDialog(string[] task_names_filter, string[] member_names_filter, ref string selected_action_name,
			ref string selected_assignee_id, ref CreateTaskOptions[] created_tasks, nint owner_handle, ISetting position_setting = null)
		{
			DialogResult dialog_result;

			try
			{
				_taskNamesFilter = task_names_filter;
				_memberNamesFilter = member_names_filter;
				_defaultActionName = selected_action_name;
				_defaultAssigneeId = selected_assignee_id;
				_createdTasks = created_tasks;

				// Must follow the field assignments above, because grid and editor setup read
				// them.
				SetupForm();

				// Blocks until the form closes; position_setting and owner_handle are passed
				// through to the window manager.
				dialog_result = _context.GetService<IWindowManager>().ShowDialog(this, position_setting, owner_handle);

				selected_action_name = TaskName_TextBox.Text;

				// Tag is set only together with a MemberInfo, so a non-null Tag means a member was
				// chosen or loaded.
				if (Assignee_TextBox.Tag != null)
				{
					var memberInfo = Assignee_TextBox.Tag as MemberInfo;
					selected_assignee_id = memberInfo.MemberID.ToString();
				}

				if (dialog_result == DialogResult.OK)
				{
					// Rebuilds the array from the grid so rows added, saved or removed during the
					// dialog are returned.
					RefreshTaskArray();
					created_tasks = _createdTasks;
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
				dialog_result = DialogResult.Abort;
			}

			return dialog_result;
		}
		/// <summary>
		/// Replaces the assignee with the member whose ID is in _defaultAssigneeId. The box is
		/// cleared first, so a parse or lookup failure leaves it empty even if task defaults had
		/// filled it.
		/// </summary>
		private void PopulateAssigneesListBox()
		{
			try
			{
				Assignee_TextBox.Text = "";
				Assignee_TextBox.Tag = null;

				if (!string.IsNullOrEmpty(_defaultAssigneeId))
				{
					_logger.LogDebug("Populating Assignees_TextBox with previous selection: " + _defaultAssigneeId);
					int memberId = 0;

					// TryParse keeps text such as "abc" from throwing; the assignee simply stays
					// blank.
					if (int.TryParse(_defaultAssigneeId, out memberId))
					{
						var memberResult = _client.GetMemberById(memberId);
						if (memberResult.Success)
						{
							Assignee_TextBox.Text = memberResult.Value.MemberName;
							Assignee_TextBox.Tag = memberResult.Value;
						}
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}
		/// <summary>
		/// Preselects _defaultActionName only if the server finds it and it passes the name filter;
		/// otherwise the task box stays empty.
		/// </summary>
		private void PopulateTaskNameTextBox()
		{
			try
			{
				TaskName_TextBox.Text = "";
				TaskName_TextBox.Tag = null;

				if (!string.IsNullOrEmpty(_defaultActionName))
				{
					_logger.LogDebug("Getting previously selected task: " + _defaultActionName);

					var taskResult = _client.GetTaskByName(_defaultActionName);
					if (taskResult.Success && IsActionDisplayable(taskResult.Value))
					{
						_logger.LogInformation("Adding previously selected task: " + taskResult.Value.TaskName);
						TaskName_TextBox.Text = taskResult.Value.TaskName;
						TaskName_TextBox.Tag = taskResult.Value;
					}
					else
					{
						_logger.LogWarning("Previous task cannot be selected");
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}
		/// <summary>
		/// Each input is enabled only while its own radio button is checked, so with None checked
		/// both the picker and the period boxes are disabled.
		/// </summary>
		private void EnableDeadlineControls()
		{
			Deadline_DateTimePicker.Enabled = Deadline_RadioButton.Checked;
			Periods_TableLayoutPanel.Enabled = Period_RadioButton.Checked;
		}
		/// <summary>
		/// With a filter, the match is exact and case-sensitive through Array.IndexOf; for example,
		/// filter {"Review"} hides a task named "review". Any exception gives false.
		/// </summary>
		private bool IsActionDisplayable(TaskInfo task_action)
		{
			try
			{
				if (_taskNamesFilter != null && _taskNamesFilter.Length > 0)
				{
					return Array.IndexOf(_taskNamesFilter, task_action.TaskName) > -1;
				}
				else
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// Grid rows are filled before the editors so the editors' defaults do not depend on grid
		/// state.
		/// </summary>
		private void SetupForm()
		{
			UseWaitCursor = true;
			Cursor = Cursors.WaitCursor;
			SetupGridControls();
			SetupTaskControls();
			UseWaitCursor = false;
			Cursor = Cursors.Default;
		}
		/// <summary>
		/// The form is disabled and layout suspended while the server lookups run, then restored.
		/// The order matters: SetCurrentTaskDefaults may fill the assignee from the task's
		/// recipient, and PopulateAssigneesListBox then replaces it whenever a default assignee ID
		/// was given.
		/// </summary>
		private void SetupTaskControls()
		{
			Enabled = false;
			SuspendLayout();

			ResetPeriods();

			// Dates before today cannot be picked.
			Deadline_DateTimePicker.MinDate = DateTime.Today;

			PopulateTaskNameTextBox();

			SetCurrentTaskDefaults();

			if (!string.IsNullOrEmpty(_defaultAssigneeId))
			{
				PopulateAssigneesListBox();
			}

			SelectTask_Button.Focus();

			ResumeLayout();
			Enabled = true;
		}
		/// <summary>
		/// Every period box starts at "0", the value LoadGridTaskToControls and
		/// GetFormattedDeadlineValue treat as unused.
		/// </summary>
		private void ResetPeriods()
		{
			Minutes_TextBox.Text = "0";
			Hours_TextBox.Text = "0";
			WorkDays_TextBox.Text = "0";
			Days_TextBox.Text = "0";
			Months_TextBox.Text = "0";
			Years_TextBox.Text = "0";
		}
		/// <summary>
		/// Each entry goes through AddTaskToGrid, so entries that fail validation or duplicate an
		/// earlier row are left out of the grid.
		/// </summary>
		private void SetupGridControls()
		{
			foreach (CreateTaskOptions createdTask in _createdTasks)
			{
				AddTaskToGrid(createdTask);
			}
		}
		/// <summary>
		/// Shows a message and returns false for the first problem found: missing task name, then
		/// missing assignee, then a period value that fails the digit pattern. Only values above
		/// zero are pattern-checked.
		/// </summary>
		private bool ValidateSettings(CreateTaskOptions task)
		{
			try
			{
				if (task.TaskName == null || task.TaskName == "")
				{
					MessageBox.Show(this, "Unable to continue - a Task must be selected.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
				else if (task.AssigneeName == null || task.AssigneeName == "")
				{
					MessageBox.Show(this, "Unable to continue - a User must be selected.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
				if ((task.Minutes > 0 && !Regex.IsMatch(task.Minutes.ToString(), "^[0-9]+$")) ||
					(task.Hours > 0    && !Regex.IsMatch(task.Hours.ToString(), "^[0-9]+$")) ||
					(task.WorkDays > 0 && !Regex.IsMatch(task.WorkDays.ToString(), "^[0-9]+$")) ||
					(task.Days > 0     && !Regex.IsMatch(task.Days.ToString(), "^[0-9]+$")) ||
					(task.Months > 0   && !Regex.IsMatch(task.Months.ToString(), "^[0-9]+$")) ||
					(task.Years > 0    && !Regex.IsMatch(task.Years.ToString(), "^[0-9]+$")))
				{
					MessageBox.Show(this, "Unable to continue - period is invalid.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// Builds an entry from the editors and returns false, focusing the blank box, when the
		/// task or assignee is empty; the out value is then an empty entry. Both Tags are cast
		/// without a null check, so each must hold the matching object whenever its text is
		/// non-empty.
		/// </summary>
		private bool GetCreateTaskOptions(out CreateTaskOptions created_task_options)
		{
			var createdTaskOptions = new CreateTaskOptions();
			bool result = false;

			if (TaskName_TextBox.Text != "")
			{
				if (Assignee_TextBox.Text != "")
				{
					var taskInfo = TaskName_TextBox.Tag as TaskInfo;
					createdTaskOptions.TaskId = taskInfo.TaskID;
					createdTaskOptions.TaskName = taskInfo.TaskName;

					var memberInfo = Assignee_TextBox.Tag as MemberInfo;
					createdTaskOptions.AssigneeId = memberInfo.MemberID;
					createdTaskOptions.AssigneeName = memberInfo.MemberName;

					// Only the time-free part of the picked date is kept; when the Date radio is
					// not checked, Deadline is left unset.
					if (Deadline_RadioButton.Checked == true)
					{
						createdTaskOptions.Deadline = Deadline_DateTimePicker.Value.Date;
					}
					if (Period_RadioButton.Checked == true)
					{
						// Int32.Parse throws on empty or non-numeric text, and nothing in this
						// method catches it.
						createdTaskOptions.Minutes = Int32.Parse(Minutes_TextBox.Text);
						createdTaskOptions.Hours = Int32.Parse(Hours_TextBox.Text);
						createdTaskOptions.WorkDays = Int32.Parse(WorkDays_TextBox.Text);
						createdTaskOptions.Days = Int32.Parse(Days_TextBox.Text);
						createdTaskOptions.Months = Int32.Parse(Months_TextBox.Text);
						createdTaskOptions.Years = Int32.Parse(Years_TextBox.Text);
					}

					result = true;
				}
				else
				{
					_logger.LogWarning("'Assign To' field cannot be blank");
					Assignee_TextBox.Focus();
				}
			}
			else
			{
				_logger.LogWarning("Task Name cannot be blank");
				TaskName_TextBox.Focus();
			}

			created_task_options = createdTaskOptions;

			return result;
		}
		/// <summary>
		/// A negative row_index appends a new row, while a valid index overwrites that row (used by
		/// Save). Duplicates of any row, including the one being overwritten, are refused, so
		/// saving unchanged values does nothing and returns false.
		/// </summary>
		private bool AddTaskToGrid(CreateTaskOptions task_options, int row_index = -1)
		{
			bool result = false;

			try
			{
				if (!TaskExistsInGrid(task_options) && ValidateSettings(task_options))
				{
					if (row_index < 0)
					{
						row_index = Tasks_DataGridView.Rows.Add();
					}

					var gridRow = Tasks_DataGridView.Rows[row_index];
					gridRow.Cells["TaskName_Column"].Value = task_options.TaskName;
					gridRow.Cells["TaskID_Column"].Value = task_options.TaskId;
					gridRow.Cells["UserName_Column"].Value = task_options.AssigneeName;
					gridRow.Cells["UserID_Column"].Value = task_options.AssigneeId;
					gridRow.Cells["Deadline_Column"].Value = task_options.Deadline;
					gridRow.Cells["Minutes_Column"].Value = task_options.Minutes;
					gridRow.Cells["Hours_Column"].Value = task_options.Hours;
					gridRow.Cells["WorkDays_Column"].Value = task_options.WorkDays;
					gridRow.Cells["Days_Column"].Value = task_options.Days;
					gridRow.Cells["Months_Column"].Value = task_options.Months;
					gridRow.Cells["Years_Column"].Value = task_options.Years;
					// The visible deadline text is derived from the same entry, so it is not part
					// of the duplicate comparison in TaskExistsInGrid.
					gridRow.Cells["TaskDeadline_Column"].Value = this.GetFormattedDeadlineValue(task_options);

					// Selecting the row raises SelectionChanged, which moves _selectedRow to it
					// and refreshes the button states.
					gridRow.Selected = true;
					result = true;
				}

				return result;
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// A set Deadline wins and is shown as a short date in the current culture. Otherwise
		/// positive periods are listed from largest to smallest unit; for example, Days 2 and Hours
		/// 3 give "2 Days, 3 Hours". If every period is zero the text is "None".
		/// </summary>
		private string GetFormattedDeadlineValue(CreateTaskOptions task_options)
		{
			bool hasPeriod = false;

			if (task_options.Deadline != null)
			{
				return task_options.Deadline.Value.ToString("d", DateTimeFormatInfo.CurrentInfo);
			}
			else
			{
				var periods = new List<string>();

				if (task_options.Years > 0)
				{
					hasPeriod = true;
					periods.Add($"{task_options.Years} Years");
				}
				if (task_options.Months > 0)
				{
					hasPeriod = true;
					periods.Add($"{task_options.Months} Months");
				}
				if (task_options.Days > 0)
				{
					hasPeriod = true;
					periods.Add($"{task_options.Days} Days");
				}
				if (task_options.WorkDays > 0)
				{
					hasPeriod = true;
					periods.Add($"{task_options.WorkDays} Work Days");
				}
				if (task_options.Hours > 0)
				{
					hasPeriod = true;
					periods.Add($"{task_options.Hours} Hours");
				}
				if (task_options.Minutes > 0)
				{
					hasPeriod = true;
					periods.Add($"{task_options.Minutes} Minutes");
				}

				if (hasPeriod)
				{
					return string.Join(", ", periods.ToArray());
				}
				else
				{
					return "None";
				}
			}
		}
		/// <summary>
		/// Compares the text of every stored column except the derived deadline text against the
		/// entry's own ToString values; one row with all eleven matching counts as a duplicate. An
		/// exception during the scan gives false.
		/// </summary>
		private bool TaskExistsInGrid(CreateTaskOptions task_options)
		{
			try
			{
				foreach (DataGridViewRow gridRow in Tasks_DataGridView.Rows)
				{
					if (gridRow.Cells["TaskName_Column"].FormattedValue.ToString() == task_options.TaskName.ToString() &&
						gridRow.Cells["TaskID_Column"].FormattedValue.ToString()   == task_options.TaskId.ToString() &&
						gridRow.Cells["UserName_Column"].FormattedValue.ToString() == task_options.AssigneeName.ToString() &&
						gridRow.Cells["UserID_Column"].FormattedValue.ToString()   == task_options.AssigneeId.ToString() &&
						gridRow.Cells["Deadline_Column"].FormattedValue.ToString() == task_options.Deadline.ToString() &&
						gridRow.Cells["Minutes_Column"].FormattedValue.ToString()  == task_options.Minutes.ToString() &&
						gridRow.Cells["Hours_Column"].FormattedValue.ToString()    == task_options.Hours.ToString() &&
						gridRow.Cells["WorkDays_Column"].FormattedValue.ToString() == task_options.WorkDays.ToString() &&
						gridRow.Cells["Days_Column"].FormattedValue.ToString()     == task_options.Days.ToString() &&
						gridRow.Cells["Months_Column"].FormattedValue.ToString()   == task_options.Months.ToString() &&
						gridRow.Cells["Years_Column"].FormattedValue.ToString()    == task_options.Years.ToString())
					{
						return true;
					}
				}

				return false;
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// Returns false both when the editors are incomplete and when AddTaskToGrid refuses the
		/// entry.
		/// </summary>
		private bool AddCurrentTaskToGrid()
		{
			bool result = false;
			CreateTaskOptions taskOptions;

			if (GetCreateTaskOptions(out taskOptions))
			{
				result = AddTaskToGrid(taskOptions);
			}

			return result;
		}
		/// <summary>
		/// Add needs both a task and an assignee; Save also needs a selected row; Remove needs only
		/// a selected row.
		/// </summary>
		private void EnableDisableControlButtons()
		{
			try
			{
				bool add = (!String.IsNullOrWhiteSpace(TaskName_TextBox.Text) && !String.IsNullOrWhiteSpace(Assignee_TextBox.Text));
				bool save = (add && _selectedRow > -1);
				bool remove = (_selectedRow > -1);

				Add_Button.Enabled = add;
				Save_Button.Enabled = save;
				Remove_Button.Enabled = remove;
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}
		/// <summary>
		/// Each row is written to a "key=value;" string and parsed back by the shared utility; only
		/// the first parsed entry is kept. The array length always equals the grid's row count.
		/// </summary>
		private void RefreshTaskArray()
		{
			_createdTasks = new CreateTaskOptions[Tasks_DataGridView.Rows.Count];

			for (int i = 0; i < Tasks_DataGridView.Rows.Count; i++)
			{
				_createdTasks[i] = Common.Utilities.GetCreateTaskOptionsFromString(TaskRowToString(i))[0];
			}
		}
		/// <summary>
		/// Field order and key names here must match what GetCreateTaskOptionsFromString reads; an
		/// exception yields an empty string.
		/// </summary>
		private string TaskRowToString(int row_index)
		{
			try
			{
				var gridRow = Tasks_DataGridView.Rows[row_index];
				var value = String.Format("taskname={0};taskid={1};username={2};userid={3};deadline={4};minutes={5};hours={6};workdays={7};days={8};months={9};years={10}",
						gridRow.Cells["TaskName_Column"].FormattedValue,
						gridRow.Cells["TaskID_Column"].FormattedValue,
						gridRow.Cells["UserName_Column"].FormattedValue,
						gridRow.Cells["UserID_Column"].FormattedValue,
						gridRow.Cells["Deadline_Column"].FormattedValue,
						gridRow.Cells["Minutes_Column"].FormattedValue,
						gridRow.Cells["Hours_Column"].FormattedValue,
						gridRow.Cells["WorkDays_Column"].FormattedValue,
						gridRow.Cells["Days_Column"].FormattedValue,
						gridRow.Cells["Months_Column"].FormattedValue,
						gridRow.Cells["Years_Column"].FormattedValue);

				return value;
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
				return "";
			}
		}
		/// <summary>
		/// Nothing happens without a selected row or with incomplete editors; otherwise the
		/// selected row is overwritten in place.
		/// </summary>
		private void SaveCurrentTaskToGrid()
		{
			CreateTaskOptions task;

			if (_selectedRow > -1)
			{
				if (GetCreateTaskOptions(out task))
				{
					AddTaskToGrid(task, _selectedRow);
				}
			}
		}
		/// <summary>
		/// Restores a row into the editors and rebuilds TaskInfo and MemberInfo from the hidden
		/// columns, so these Tags carry only a name and an ID. A non-empty deadline cell selects
		/// Date; otherwise each period that is not "0" selects Period, and if none was found, None
		/// is checked.
		/// </summary>
		private void LoadGridTaskToControls(int row_index)
		{
			bool hasPeriod = false;

			try
			{
				if (row_index > -1)
				{
					var gridRow = Tasks_DataGridView.Rows[row_index];
					TaskName_TextBox.Text = gridRow.Cells["TaskName_Column"].FormattedValue.ToString();
					TaskInfo taskInfo = new TaskInfo();
					taskInfo.TaskName = gridRow.Cells["TaskName_Column"].FormattedValue.ToString();
					taskInfo.TaskID = Int32.Parse(gridRow.Cells["TaskID_Column"].FormattedValue.ToString());
					TaskName_TextBox.Tag = taskInfo;

					Assignee_TextBox.Text = gridRow.Cells["UserName_Column"].FormattedValue.ToString();
					MemberInfo memberInfo = new MemberInfo();
					memberInfo.MemberName = gridRow.Cells["UserName_Column"].FormattedValue.ToString();
					memberInfo.MemberID = Int32.Parse(gridRow.Cells["UserID_Column"].FormattedValue.ToString());
					Assignee_TextBox.Tag = memberInfo;


					if (gridRow.Cells["Deadline_Column"].FormattedValue.ToString() != "")
					{
						Deadline_RadioButton.Checked = true;
						// The cell holds the DateTime written by AddTaskToGrid, so its raw Value
						// is cast rather than its text.
						Deadline_DateTimePicker.Value = (DateTime)gridRow.Cells["Deadline_Column"].Value;
						hasPeriod = true;
					}
					else
					{
						ResetPeriods();
						if (gridRow.Cells["Minutes_Column"].FormattedValue.ToString() != "0")
						{
							Period_RadioButton.Checked = true;
							Minutes_TextBox.Text = gridRow.Cells["Minutes_Column"].FormattedValue.ToString();
							hasPeriod = true;
						}
						if (gridRow.Cells["Hours_Column"].FormattedValue.ToString() != "0")
						{
							Period_RadioButton.Checked = true;
							Hours_TextBox.Text = gridRow.Cells["Hours_Column"].FormattedValue.ToString();
							hasPeriod = true;
						}
						if (gridRow.Cells["WorkDays_Column"].FormattedValue.ToString() != "0")
						{
							Period_RadioButton.Checked = true;
							WorkDays_TextBox.Text = gridRow.Cells["WorkDays_Column"].FormattedValue.ToString();
							hasPeriod = true;
						}
						if (gridRow.Cells["Days_Column"].FormattedValue.ToString() != "0")
						{
							Period_RadioButton.Checked = true;
							Days_TextBox.Text = gridRow.Cells["Days_Column"].FormattedValue.ToString();
							hasPeriod = true;
						}

						if (gridRow.Cells["Months_Column"].FormattedValue.ToString() != "0")
						{
							Period_RadioButton.Checked = true;
							Months_TextBox.Text = gridRow.Cells["Months_Column"].FormattedValue.ToString();
							hasPeriod = true;
						}
						if (gridRow.Cells["Years_Column"].FormattedValue.ToString() != "0")
						{
							Period_RadioButton.Checked = true;
							Years_TextBox.Text = gridRow.Cells["Years_Column"].FormattedValue.ToString();
							hasPeriod = true;
						}
					}

					if (hasPeriod == false)
					{
						None_RadioButton.Checked = true;
					}
				}

				EnableDisableControlButtons();
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}
		#endregion
		#region Event handlers
		/// <summary>
		/// The dialog stays open unless the current editor values are already in the grid or can be
		/// added now, so blank or invalid editors block OK.
		/// </summary>
		private void OK_Button_Click(object sender, EventArgs e)
		{
			if (AllTasksAreSaved())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
		/// <summary>
		/// An unsaved editor entry is added automatically instead of being lost when the dialog
		/// closes.
		/// </summary>
		private bool AllTasksAreSaved()
		{
			CreateTaskOptions currentTask;
			bool result = false;

			if (GetCreateTaskOptions(out currentTask))
			{
				if (!TaskExistsInGrid(currentTask))
				{
					result = AddCurrentTaskToGrid();
				}
				else
				{
					result = true;
				}
			}

			return result;
		}
		/// <summary>
		/// Cancel_Button also carries DialogResult.Cancel and is the form's CancelButton, so Escape
		/// closes the dialog the same way.
		/// </summary>
		private void Cancel_Button_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		/// <summary>
		/// The wait cursor is reset after the try block, so it clears even when an exception is
		/// logged. The assignee changes only when the search form returns OK.
		/// </summary>
		private void SelectAssignee_Button_Click(object sender, EventArgs e)
		{
			UseWaitCursor = true;
			Cursor = Cursors.WaitCursor;

			try
			{
				using (var form = new SearchMembers_Form(_context, _client))
				{
					_logger.LogInformation("Showing SearchMembers_Form");
					MemberInfo selected_members;

					if (form.ShowForm(_context, "Search Users/Groups", _memberNamesFilter, out selected_members, Handle, null) == DialogResult.OK)
					{
						Assignee_TextBox.Text = selected_members.MemberName;
						Assignee_TextBox.Tag = selected_members;
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}

			UseWaitCursor = false;
			Cursor = Cursors.Default;
		}
		/// <summary>
		/// The chooser returns only a name, so the matching TaskInfo is looked up again with a
		/// case-insensitive compare, taking the first match. An empty filtered list shows a warning
		/// instead of the chooser.
		/// </summary>
		private void SelectTask_Button_Click(object sender, EventArgs e)
		{
			try
			{
				_logger.LogDebug("Getting available tasks");

				var taskActionsResult = _client.GetTasks();
				var taskActionList = taskActionsResult.Value.Where(x => IsActionDisplayable(x)).Select(x => x.TaskName).ToList();

				if (taskActionList.Count > 0)
				{
					string selectedTaskAction;
					// Picking a task then applies its server defaults, which replace the current
					// assignee and period values.
					if (this._context.GetService<IFormTools>().ShowChooseFromListForm("Availble Tasks", "Choose a task", taskActionList, "", out selectedTaskAction, null, Handle) == ActionResult.Success)
					{
						_logger.LogInformation("Using selected task: " + selectedTaskAction);

						foreach (var taskAction in taskActionsResult.Value)
						{
							if (string.Compare(taskAction.TaskName, selectedTaskAction, true) == 0)
							{
								TaskName_TextBox.Text = taskAction.TaskName;
								TaskName_TextBox.Tag = taskAction;
								SetCurrentTaskDefaults();
								break;
							}
						}
					}
					else
					{
						_logger.LogDebug("User cancelled ChooseFromList_Form");
					}
				}
				else
				{
					MessageBox.Show("No tasks were found.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}
		/// <summary>
		/// Each of the three radio handlers re-runs EnableDeadlineControls, so the one checked
		/// option decides which inputs are enabled.
		/// </summary>
		private void Deadline_RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			EnableDeadlineControls();
		}
		private void Period_RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			EnableDeadlineControls();
		}
		private void None_RadioButton_CheckedChanged(object sender, EventArgs e)
		{
			EnableDeadlineControls();
		}
		/// <summary>
		/// Clears the assignee and periods, then applies the server defaults for the selected task:
		/// the recipient becomes the assignee when its ID is above zero, and the deadline type
		/// selects a radio option.
		/// </summary>
		private void SetCurrentTaskDefaults()
		{
			if (TaskName_TextBox.Tag == null)
			{
				return;
			}

			try
			{
				var taskId = ((TaskInfo)TaskName_TextBox.Tag).TaskID;
				var result = _client.GetTaskDefaults(taskId);

				Assignee_TextBox.Text = "";
				Assignee_TextBox.Tag = null;
				ResetPeriods();

				if (result.Success)
				{
					if (result.Value.RecipientId > 0)
					{
						var member = _client.GetMemberById(result.Value.RecipientId).Value;

						Assignee_TextBox.Text = member.MemberName;
						Assignee_TextBox.Tag = member;
					}

					switch (result.Value.Deadline)
					{
						case DeadlineTypes.None:
						{
							None_RadioButton.Checked = true;
							break;
						}
						// A Date type with no date set falls back to a period made of months,
						// days, hours and minutes; years stay at the "0" set by ResetPeriods.
						case DeadlineTypes.Date:
						{
							if (result.Value.Date != default(DateTime))
							{
								Deadline_RadioButton.Checked = true;
								// The picker's MinDate is today, so a default date earlier than
								// today makes this assignment throw; the catch logs it and the
								// Date radio stays checked.
								Deadline_DateTimePicker.Value = result.Value.Date;
							}
							else
							{
								Period_RadioButton.Checked = true;
								Months_TextBox.Text = result.Value.Months.ToString();
								Days_TextBox.Text = result.Value.Days.ToString();
								Hours_TextBox.Text = result.Value.Hours.ToString();
								Minutes_TextBox.Text = result.Value.Minutes.ToString();
							}
							break;
						}
						case DeadlineTypes.Period:
						{
							// The Period type fills only work days; the other period boxes keep
							// the "0" set by ResetPeriods.
							Period_RadioButton.Checked = true;
							WorkDays_TextBox.Text = result.Value.WorkingDays.ToString();
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogWarning(ex, ex.ToString());
			}
		}
		/// <summary>
		/// Clicking a row loads it into the editors, whereas SelectionChanged only updates
		/// _selectedRow and the buttons.
		/// </summary>
		private void Tasks_DataGridView_Click(object sender, EventArgs e)
		{
			_selectedRow = (Tasks_DataGridView.SelectedRows.Count > 0) ? Tasks_DataGridView.SelectedRows[0].Index : -1;
			LoadGridTaskToControls(_selectedRow);
		}
		private void Period_TextBox_TextChanged(object sender, EventArgs e)
		{
			AllowDigitsOnly((TextBox)sender, true);
		}
		/// <summary>
		/// With positive_only every non-digit is removed, so "1a-2" becomes "12"; otherwise a
		/// leading minus may survive. Writing Text back raises TextChanged again, and the second
		/// pass changes nothing.
		/// </summary>
		private static void AllowDigitsOnly(TextBox textbox, bool positive_only)
		{
			string regexString;

			if (positive_only == true)
			{
				regexString = @"[^\d]";
			}
			else
			{
				regexString = @"^[^\d\-]|[^\d]";
			}

			textbox.Text = Regex.Replace(textbox.Text, regexString, "", RegexOptions.IgnoreCase);
		}
		private void Add_Button_Click(object sender, EventArgs e)
		{
			AddCurrentTaskToGrid();
		}
		private void TaskName_TextBox_TextChanged(object sender, EventArgs e)
		{
			EnableDisableControlButtons();
		}
		private void Assignee_TextBox_TextChanged(object sender, EventArgs e)
		{
			EnableDisableControlButtons();
		}
		/// <summary>
		/// Resets the editors to the dialog's starting defaults, which reselect _defaultActionName
		/// and _defaultAssigneeId rather than leaving the fields blank.
		/// </summary>
		private void New_Button_Click(object sender, EventArgs e)
		{
			Tasks_DataGridView.ClearSelection();
			_selectedRow = -1;
			SetupTaskControls();
		}
		private void Tasks_DataGridView_SelectionChanged(object sender, EventArgs e)
		{
			_selectedRow = (Tasks_DataGridView.SelectedRows.Count > 0) ? Tasks_DataGridView.SelectedRows[0].Index : -1;
			EnableDisableControlButtons();
		}
		/// <summary>
		/// Removing the row changes the grid selection, and SelectionChanged then updates
		/// _selectedRow; the array is rebuilt so it matches the remaining rows.
		/// </summary>
		private void Remove_Button_Click(object sender, EventArgs e)
		{
			if (_selectedRow > -1)
			{
				Tasks_DataGridView.Rows.RemoveAt(_selectedRow);
				RefreshTaskArray();
			}
		}
		private void Save_Button_Click(object sender, EventArgs e)
		{
			SaveCurrentTaskToGrid();
		}
		#endregion
		#region Types
		/// <summary>
		/// The values 0 to 5 follow the same unit order as the period columns of the grid.
		/// </summary>
		private enum PeriodTypes
		{
			Minutes = 0,
			Hours = 1,
			WorkDays = 2,
			Days = 3,
			Months = 4,
			Years = 5,
		}
		#endregion
	}
}
