/*
 * Runs a dialog that collects one or more workflow start requests (template, title, optional next
 * assignee) and hands them back to the caller through a ref list when the user confirms.
 * ShowDialog stores the client, context and settings, then SetupForm binds a copy of the incoming
 * items to the grid and fills the text boxes from the last item or from placeholder-expanded
 * defaults. GetWorkflowStartInfo turns the text boxes into a WorkflowStartInfo by looking up the
 * template and assignee through the client, and the Add, Update, Delete and OK handlers use it to
 * edit the bound list. The _isLoading and _selectingNextAssignee flags gate the assignee text
 * handler so that only user typing clears the stored assignee Uri.
 */
using PriraTor.Connectors.Sdk.Core.Model;
using PriraTor.Connectors.Sdk.Core.UI.WinForms;
using PriraTor.Connectors.TrimNet.Library;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.TrimNet.Forms
{
	internal partial class Workflow_Form : Form
	{
		/// <summary>
		/// Client used for template and location lookups and browse dialogs; it is set in
		/// ShowDialog, before the handlers that call it can run.
		/// </summary>
		private IRecordsManagerClient _clientProxy;
		private Sdk.Client.IContext _context;
		private WorkflowFormSettings _formSettings;

		/// <summary>
		/// The caller's list, or an empty list when null was passed; the form only reads it,
		/// copying it into _bindingList.
		/// </summary>
		private System.Collections.Generic.List<WorkflowStartInfo> _workflowItems;
		private BindingList<WorkflowStartInfo> _bindingList;
		/// <summary>
		/// True while SetupForm fills the controls, so NextAssignee_TextBox_TextChanged keeps the
		/// Uri that the defaults or the last item supplied.
		/// </summary>
		private bool _isLoading;

		/// <summary>
		/// Uri of the chosen assignee; 0 means none is known, so GetWorkflowStartInfo falls back to
		/// looking the assignee up by the typed name.
		/// </summary>
		private long _nextAssigneeUri;

		/// <summary>
		/// True while a browse result is written to the text box, so the TextChanged handler does
		/// not treat that write as user typing.
		/// </summary>
		private bool _selectingNextAssignee;

		#region Init Form

		public Workflow_Form()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns the window manager's result, or Abort if any step throws; workflow_items is
		/// replaced with the binding list contents only on OK, otherwise the caller's list is left
		/// as it was.
		/// </summary>
		public DialogResult ShowDialog(IRecordsManagerClient client_proxy,
									   Sdk.Client.IContext context,
									   WorkflowFormSettings form_settings,
									   ref System.Collections.Generic.List<WorkflowStartInfo> workflow_items,
									   IntPtr owner_handle)
		{
			try
			{
				_clientProxy = client_proxy;
				_context = context;
				_formSettings = form_settings;
				_workflowItems = workflow_items ?? new System.Collections.Generic.List<WorkflowStartInfo>();

				SetupForm();

				var result = context.GetService<Sdk.UI.IWindowManager>().ShowDialog(this, form_settings.PositionSetting, owner_handle);

				if (result == DialogResult.OK)
				{
					// get list of workflow items to return to caller
					workflow_items = _bindingList.ToList();
				}

				return result;
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
				return DialogResult.Abort;
			}
		}

		private void SetupForm()
		{
			_isLoading = true;
			try
			{
				// load the form settings
				Text = "AlraVia Content Manager - Run Workflow";

				// show / hide buttons
				WorkflowItem_DropDownButton.AddItem("Update", null, Update_Button_Click);
				WorkflowItem_DropDownButton.AddItem("Delete", null, Delete_Button_Click);

				// In single mode the grid and drop-down are hidden, and OK builds the one item
				// straight from the text boxes.
				WorkflowItem_DropDownButton.Visible = _formSettings.AllowMulti;
				Workflows_DataGridView.Visible = _formSettings.AllowMulti;

				// The grid is not bound yet, so the selection count is 0 and Update and Delete
				// start hidden.
				UpdateDropDownButtons();

				// setup the data grid to display the workflow items
				Workflows_DataGridView.AutoGenerateColumns = false;
				TemplateName_Column.DataPropertyName = nameof(WorkflowStartInfo.TemplateName);
				WorkflowTitle_Column.DataPropertyName = nameof(WorkflowStartInfo.Title);
				NextAssignee_Column.DataPropertyName = nameof(WorkflowStartInfo.NextAssigneeName);

				// The binding list wraps a copy of _workflowItems, so grid edits reach the
				// caller only through the list returned on OK.
				_bindingList = new BindingList<WorkflowStartInfo>(_workflowItems.ToList());
				Workflows_DataGridView.DataSource = _bindingList;

				// With three items passed in, the third fills the text boxes; with none, the
				// placeholder-expanded defaults do.
				if (_workflowItems.Count > 0)
				{
					DisplayItem(_workflowItems.Last());
				}
				else
				{
					DisplayDefaults();
				}
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
			}
			finally
			{
				_isLoading = false;
			}
		}

		private void UpdateDropDownButtons()
		{
			// Exactly one selected row is needed because Update and Delete act on SelectedRows[0];
			// zero or several rows hide both.
			if (Workflows_DataGridView.SelectedRows.Count == 1)
			{
				WorkflowItem_DropDownButton.ShowItem(1);
				WorkflowItem_DropDownButton.ShowItem(2);
			}
			else
			{
				WorkflowItem_DropDownButton.HideItem(1);
				WorkflowItem_DropDownButton.HideItem(2);
			}
		}

		private void DisplayDefaults()
		{
			// set the default values
			Workflow_TextBox.Text = _context.ReplacePlaceholders(_formSettings.DefaultWorkflowName);
			Title_TextBox.Text = _context.ReplacePlaceholders(_formSettings.DefaultWorkflowTitle);

			// The default assignee string yields both a name and a Uri, so a configured default is
			// later looked up by Uri rather than by name.
			CommonFunctions.GetInfoFromLocationString(_context.ReplacePlaceholders(_formSettings.DefaultNextAssignee), out string name, out _nextAssigneeUri);
			NextAssignee_TextBox.Text = name;
		}

		private void DisplayItem(WorkflowStartInfo start_info)
		{
			Workflow_TextBox.Text = start_info.Template.Name;
			Title_TextBox.Text = start_info.Title;
			// A null assignee leaves the box empty and the Uri at 0, so no assignee lookup happens
			// later.
			NextAssignee_TextBox.Text = start_info.NextAssignee?.SortName;
			_nextAssigneeUri = start_info.NextAssignee?.Uri ?? 0;
		}

		/// <summary>
		/// Fails on an empty workflow name, an unknown template, or an assignee text that resolves
		/// to nothing; the title is copied as is and the assignee is optional. On those failures
		/// start_info is non-null but incomplete, and on an exception it is null, so callers must
		/// check the returned bool.
		/// </summary>
		private bool GetWorkflowStartInfo(out WorkflowStartInfo start_info)
		{
			try
			{
				start_info = new WorkflowStartInfo();

				if (string.IsNullOrEmpty(Workflow_TextBox.Text))
				{
					MessageBox.Show("Please select a workflow to run.");
					return false;
				}

				_context.Logger.LogInformation("Getting workflow template by name '" + Workflow_TextBox.Text + "'");
				start_info.Template = _clientProxy.GetWorkflowTemplate(Workflow_TextBox.Text);

				if (start_info.Template == null)
				{
					MessageBox.Show("Could not find workflow template '" + Workflow_TextBox.Text + "'.");
					return false;
				}

				start_info.Title = Title_TextBox.Text;

				if (!string.IsNullOrEmpty(NextAssignee_TextBox.Text))
				{
					if (_nextAssigneeUri > 0)
					{
						_context.Logger.LogInformation("Getting location by uri '" + _nextAssigneeUri + "'");
						start_info.NextAssignee = _clientProxy.GetLocationByUri(_nextAssigneeUri);
					}
					else
					{
						_context.Logger.LogInformation("Getting location by name '" + NextAssignee_TextBox.Text + "'");
						start_info.NextAssignee = _clientProxy.GetLocation(NextAssignee_TextBox.Text);
					}

					if (start_info.NextAssignee == null)
					{
						MessageBox.Show("Could not find assignee '" + NextAssignee_TextBox.Text + "'.");
						return false;
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
				start_info = null;
				return false;
			}
		}

		private void SelectWorkflow_Button_Click(object sender, EventArgs e)
		{
			try
			{
				// browse the workflows
				var info = _clientProxy.BrowseWorkflowTemplates(Handle);

				if (info != null)
				{
					Workflow_TextBox.Text = info.Name;
				}
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
			}
		}

		private void SelectAssignee_Button_Click(object sender, EventArgs e)
		{
			_selectingNextAssignee = true;
			try
			{
				// browse assignees
				var info = _clientProxy.BrowseLocations(_formSettings.LocationOptions, Handle);

				if (info != null)
				{
					// The text is written before the Uri, so the flag keeps the TextChanged
					// handler from zeroing the old Uri; the new Uri is stored right after.
					NextAssignee_TextBox.Text = info.FullFormattedName;
					_nextAssigneeUri = info.Uri;
				}
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
			}
			finally
			{
				_selectingNextAssignee = false;
			}
		}

		private void NextAssignee_TextBox_TextChanged(object sender, EventArgs e)
		{
			// if user changes text, clear Uri so it searches by name
			if (!_isLoading && !_selectingNextAssignee &&_nextAssigneeUri > 0)
			{
				_context.Logger.LogDebug("User changed next assignee text, resetting Uri");
				_nextAssigneeUri = 0;
			}
		}

		private void OK_Button_Click(object sender, EventArgs e)
		{
			// In multi mode OK returns the list as built with Add, Update and Delete, without
			// reading the text boxes; in single mode the list becomes the one validated item, and
			// a failed lookup keeps the dialog open.
			if (!_formSettings.AllowMulti)
			{
				if (!GetWorkflowStartInfo(out WorkflowStartInfo start_info))
				{
					return;
				}

				_bindingList.Clear();
				_bindingList.Add(start_info);
			}

			DialogResult = DialogResult.OK;
		}

		private void Cancel_Button_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void Add_Button_Click(object sender, EventArgs e)
		{
			if (GetWorkflowStartInfo(out WorkflowStartInfo start_info))
			{
				_bindingList.Add(start_info);
			}
		}

		private void Update_Button_Click(object sender, EventArgs e)
		{
			if (Workflows_DataGridView.SelectedRows.Count == 1)
			{
				if (GetWorkflowStartInfo(out WorkflowStartInfo start_info))
				{
					// The old item's index in the binding list is used so the new item takes its
					// place in the grid order instead of going to the end.
					var old_start_info = Workflows_DataGridView.SelectedRows[0].DataBoundItem as WorkflowStartInfo;
					var index = _bindingList.IndexOf(old_start_info);
					_bindingList[index] = start_info;
				}
			}
		}

		private void Delete_Button_Click(object sender, EventArgs e)
		{
			if (Workflows_DataGridView.SelectedRows.Count == 1)
			{
				var start_info = Workflows_DataGridView.SelectedRows[0].DataBoundItem as WorkflowStartInfo;
				_bindingList.Remove(start_info);
			}
		}

		/// <summary>
		/// Choosing a row copies its values back into the text boxes, so the user can edit them and
		/// then apply Update.
		/// </summary>
		private void Workflows_DataGridView_CurrentCellChanged(object sender, EventArgs e)
		{
			try
			{
				if (Workflows_DataGridView.CurrentCell != null &&
					Workflows_DataGridView.CurrentCell.RowIndex > -1)
				{
					DisplayItem(Workflows_DataGridView.Rows[Workflows_DataGridView.CurrentCell.RowIndex].DataBoundItem as WorkflowStartInfo);
				}
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
			}
		}

		private void Workflows_DataGridView_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				// The '.' key deletes the selected rows, or the current cell's row when none are
				// selected. Selected rows are copied to a list first because removing rows changes
				// SelectedRows while it is being walked.
				if (e.KeyChar == '.')
				{
					if (Workflows_DataGridView.SelectedRows.Count > 0)
					{
						Workflows_DataGridView.SelectedRows.Cast<DataGridViewRow>()
							.ToList()
							.ForEach(row => Workflows_DataGridView.Rows.Remove(row));
					}
					else if (Workflows_DataGridView.CurrentCell != null &&
							 Workflows_DataGridView.CurrentCell.RowIndex > -1)
					{
						var row = Workflows_DataGridView.Rows[Workflows_DataGridView.CurrentCell.RowIndex];
						Workflows_DataGridView.Rows.Remove(row);
					}
				}
			}
			catch (Exception ex)
			{
				_context.Logger.LogWarning(ex, ex.ToString());
			}
		}

		/// <summary>
		/// Keeps Update and Delete availability in step with the number of selected rows.
		/// </summary>
		private void Workflows_DataGridView_SelectionChanged(object sender, EventArgs e)
		{
			UpdateDropDownButtons();
		}

		#endregion Init Form
	}
}
