using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.HPRecordsManager.Library;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Drawing;
using Size = System.Drawing.Size;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Connectors.HPRecordsManager.Forms
{
    internal class RecordAction_Form : Form
    {
        private const int MAX_ACTION_ITEMS = 5;
        private IContext? _context;
        private IRecordsManagerClient? _clientProxy;
        private RecordActionFormSettings? _formSettings;
        private bool _dateChanged;
        private string _recordAction;
        private bool _isLoading;

        private IContainer components;
        private Label Action_Label;
        private ComboBox Actions_ComboBox;
        private Button BrowseActions_Button;
        private GroupBox ResponsibleLocations_GroupBox;
        private Button BrowseLocations_Button;
        private ListBox Locations_ListBox;
        private GroupBox Scheduling_GroupBox;
        private DateTimePicker StartDate_DateTimePicker;
        private Button Cancel_Button;
        private Button Save_Button;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private FlowLayoutPanel flowLayoutPanel1;
        private ToolTip toolTip1;

        internal RecordAction_Form()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the dialog modally and hands the result back through record_action. record_action
        /// is an empty string unless the result is OK. Any exception is logged and reported as
        /// Abort.
        /// </summary>
        internal DialogResult ShowDialog(IContext context, IRecordsManagerClient client_proxy, RecordActionFormSettings form_settings, IntPtr owner_handle, out string record_action)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            if (client_proxy == null)
            {
                throw new ArgumentNullException(nameof(client_proxy));
            }
            if (form_settings == null)
            {
                throw new ArgumentNullException(nameof(form_settings));
            }
            _formSettings = form_settings;
            _context = context;
            _clientProxy = client_proxy;
            _dateChanged = false;
            _recordAction = "";
            record_action = "";
            try
            {
                // Initialize the dialog
                SetupForm();
                LoadSettings();
                // Display the form modally
                DialogResult result = _context.GetService<IWindowManager>().ShowDialog(this,
                    form_settings.PositionSetting, owner_handle, WindowStartupLocation.CenterOwner);
                // If the user saved their changes...
                if (result == DialogResult.OK)
                {
                    record_action = _recordAction;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Failures are logged at debug level and reported as Abort, so callers must handle
                // Abort as well as Cancel.
                _context.Logger.LogDebug(ex, ex.ToString());
                return DialogResult.Abort;
            }
        }

        /** Setup **/

        private void SetupForm()
        {
            // Suppresses the ValueChanged handler while the picker is set to the current time.
            _isLoading = true;
            try
            {
                Text = "AlraVia Content Manager - Insert Action";
                StartDate_DateTimePicker.Value = DateTime.Now;
            }
            finally
            {
                _isLoading = false;
            }
        }

        private void LoadSettings()
        {
            try
            {
                if (_formSettings.PastRecordActions != null)
                {
                    Actions_ComboBox.Items.Clear();
                    // Add list of past actions
                    Actions_ComboBox.Items.AddRange(_formSettings.PastRecordActions.ToArray());
                }
                // Select the most recent action along with its responsible location
                if (!string.IsNullOrEmpty(_formSettings.LastRecordAction) && _clientProxy.GetActionInfo(_formSettings.LastRecordAction) != null)
                {
                    // Selecting the action raises SelectedIndexChanged, which can replace the
                    // locations list with the action's default location.
                    AddAction(_formSettings.LastRecordAction);
                }
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Save failures are logged but still let the dialog close with OK.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                _formSettings.LastRecordAction = Actions_ComboBox.Text;
                // Only the first MAX_ACTION_ITEMS entries are kept, in list order, so the most
                // recently added action comes first.
                _formSettings.PastRecordActions = Actions_ComboBox.Items.Cast<string>().Take(MAX_ACTION_ITEMS);
            }
            catch (Exception ex)
            {
                _context.Logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Keeps the list most-recent-first with at most MAX_ACTION_ITEMS entries. A new action
        /// goes to the top and the oldest ones drop off the end. An existing one keeps its
        /// position.
        /// </summary>
        private void AddAction(string action)
        {
            // If the action doesn't already exist...
            int index = Actions_ComboBox.Items.IndexOf(action);
            if (index < 0)
            {
                // Add the new action to the combo box
                Actions_ComboBox.Items.Insert(0, action);
                index = 0;
                // A loop rather than a single removal, so a list loaded with more than the limit
                // is also trimmed.
                while (Actions_ComboBox.Items.Count > MAX_ACTION_ITEMS)
                {
                    Actions_ComboBox.Items.RemoveAt(Actions_ComboBox.Items.Count - 1);
                }
            }
            // Set the current index regardless of whether the action existed previously or was added by this routine
            Actions_ComboBox.SelectedIndex = index;
        }

        /// <summary>
        /// Adds a location only if it is not already listed, then optionally selects it. Selecting
        /// here replaces the current selection.
        /// </summary>
        private void AddLocation(string location, bool select_item)
        {
            // If the location doesn't already exist...
            int index = Locations_ListBox.Items.IndexOf(location);
            if (index < 0)
            {
                // Add the new location
                index = Locations_ListBox.Items.Add(location);
            }

            if (select_item)
            {
                Locations_ListBox.SelectedIndex = index;
                Locations_ListBox.Focus();
            }
        }


        private void BrowseActions_Button_Click(object sender, EventArgs e)
        {
            IActionInfo action_info = _clientProxy.BrowseActions(Handle);
            if (action_info != null)
            {
                AddAction(action_info.ActionName);
            }
        }

        private void BrowseLocations_Button_Click(object sender, EventArgs e)
        {
            ILocationInfo location_info = _clientProxy.BrowseResponsibleLocations(_formSettings.LocationOptions, Handle);
            if (location_info != null)
            {
                string location = CommonFunctions.GetLocationString(location_info);
                AddLocation(location, true);
                _context.Logger.LogDebug("Focusing on save button");
                Save_Button.Focus();
            }
        }

        private void StartDate_DateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Programmatic changes made while _isLoading is set must not count as a user edit, or
            // an untouched picker would be treated as a chosen start time.
            if (!_isLoading)
            {
                _dateChanged = true;
            }
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void Save_Button_Click(object sender, EventArgs e)
        {
            // SelectedItem is only null when nothing has been chosen, because the combo box is a
            // drop-down list and free text cannot be entered.
            if (Actions_ComboBox.SelectedItem == null)
            {
                MessageBox.Show("You must select one Action.", "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (Locations_ListBox.SelectedItems.Count == 0)
            {
                MessageBox.Show("You must select at least one Responsible Location.", "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            TimeSpan timespan = TimeSpan.Zero;
            // The date is only checked and converted if the user changed it, so a picker left at
            // its initial "now" never fails the past-date check.
            if (_dateChanged)
            {
                // The offset is measured from the moment Save is clicked, so the time spent in the
                // dialog shortens it.
                timespan = StartDate_DateTimePicker.Value.Subtract(DateTime.Now);
                if (timespan.TotalSeconds < 0)
                {
                    MessageBox.Show("You must select a future date/time, not one in the past.", "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            // Result format is "action || loc1;loc2 || days || hours || minutes", fields split by
            // " || " and locations by ";". Example: a start 1 day 2 hours 30 minutes ahead gives
            // "Action || A;B || 1 || 2 || 30". Seconds are dropped, and with an untouched picker
            // all three numbers are 0.
            _recordAction = $"{Actions_ComboBox.SelectedItem} || {string.Join(";", Locations_ListBox.SelectedItems.Cast<string>())} || {timespan.Days} || {timespan.Hours} || {timespan.Minutes}";
            SaveSettings();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Locations_ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (Locations_ListBox.SelectedItem != null)
            {
                switch (e.KeyCode)
                {
                    case Keys.Enter:
                        // Put focus on the save button
                        _context.Logger.LogDebug("Focusing on save button");
                        Save_Button.Focus();
                        break;
                    case Keys.Delete:
                        // Remove selected locations from list
                        _context.Logger.LogDebug("Removing selected location from list");
                        // Removes only the focused SelectedItem, even when several locations are
                        // selected.
                        Locations_ListBox.Items.Remove(Locations_ListBox.SelectedItem);
                        break;
                }
            }
        }

        private void Actions_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Record the name of the action
            var action_info = _clientProxy.GetActionInfo(Actions_ComboBox.Text);
            // If a default responsible location was defined, prefill the locations list with it
            if (action_info != null && action_info.RespLocation != null)
            {
                // Clear any existing locations
                _context.Logger.LogDebug("Clearing locations list");
                // A default responsible location replaces every location in the list, including
                // ones the user added by browsing.
                Locations_ListBox.Items.Clear();
                string location = CommonFunctions.GetLocationString(action_info.RespLocation);
                AddLocation(location, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(RecordAction_Form));
            Action_Label = new Label();
            Actions_ComboBox = new ComboBox();
            BrowseActions_Button = new Button();
            ResponsibleLocations_GroupBox = new GroupBox();
            tableLayoutPanel3 = new TableLayoutPanel();
            Locations_ListBox = new ListBox();
            BrowseLocations_Button = new Button();
            Scheduling_GroupBox = new GroupBox();
            flowLayoutPanel1 = new FlowLayoutPanel();
            StartDate_DateTimePicker = new DateTimePicker();
            Cancel_Button = new Button();
            Save_Button = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            tableLayoutPanel4 = new TableLayoutPanel();
            toolTip1 = new ToolTip();
            ResponsibleLocations_GroupBox.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            Scheduling_GroupBox.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            SuspendLayout();
            // 
            // Action_Label
            // 
            Action_Label.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            Action_Label.AutoSize = true;
            Action_Label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Action_Label.Location = new Point(3, 0);
            Action_Label.Name = "Action_Label";
            Action_Label.Size = new Size(42, 15);
            Action_Label.TabIndex = 0;
            Action_Label.Text = "Action";
            // 
            // Actions_ComboBox
            // 
            Actions_ComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            Actions_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            Actions_ComboBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Actions_ComboBox.FormattingEnabled = true;
            Actions_ComboBox.Location = new Point(3, 16);
            Actions_ComboBox.Margin = new Padding(3, 0, 3, 0);
            Actions_ComboBox.Name = "Actions_ComboBox";
            Actions_ComboBox.Size = new Size(501, 23);
            Actions_ComboBox.TabIndex = 1;
            toolTip1.SetToolTip(Actions_ComboBox, "Choose the most recent record action or browse for more record actions");
            Actions_ComboBox.SelectedIndexChanged += Actions_ComboBox_SelectedIndexChanged;
            // 
            // BrowseActions_Button
            // 
            BrowseActions_Button.Anchor = AnchorStyles.None;
            BrowseActions_Button.AutoSize = true;
            BrowseActions_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BrowseActions_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            BrowseActions_Button.Location = new Point(510, 15);
            BrowseActions_Button.Margin = new Padding(3, 0, 3, 0);
            BrowseActions_Button.Name = "BrowseActions_Button";
            BrowseActions_Button.Size = new Size(26, 25);
            BrowseActions_Button.TabIndex = 2;
            BrowseActions_Button.Text = "...";
            toolTip1.SetToolTip(BrowseActions_Button, "Browse for more record actions");
            BrowseActions_Button.UseVisualStyleBackColor = true;
            BrowseActions_Button.Click += BrowseActions_Button_Click;
            // 
            // ResponsibleLocations_GroupBox
            // 
            ResponsibleLocations_GroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ResponsibleLocations_GroupBox.Controls.Add(tableLayoutPanel3);
            ResponsibleLocations_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ResponsibleLocations_GroupBox.Location = new Point(3, 43);
            ResponsibleLocations_GroupBox.Name = "ResponsibleLocations_GroupBox";
            ResponsibleLocations_GroupBox.Size = new Size(551, 175);
            ResponsibleLocations_GroupBox.TabIndex = 1;
            ResponsibleLocations_GroupBox.TabStop = false;
            ResponsibleLocations_GroupBox.Text = "Responsible Location";
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.ColumnCount = 2;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel3.Controls.Add(Locations_ListBox, 0, 0);
            tableLayoutPanel3.Controls.Add(BrowseLocations_Button, 1, 0);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tableLayoutPanel3.Location = new Point(3, 19);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.Padding = new Padding(3);
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 147F));
            tableLayoutPanel3.Size = new Size(545, 153);
            tableLayoutPanel3.TabIndex = 0;
            // 
            // Locations_ListBox
            // 
            Locations_ListBox.Dock = DockStyle.Fill;
            Locations_ListBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Locations_ListBox.FormattingEnabled = true;
            Locations_ListBox.ItemHeight = 15;
            Locations_ListBox.Location = new Point(6, 6);
            Locations_ListBox.Name = "Locations_ListBox";
            Locations_ListBox.SelectionMode = SelectionMode.MultiExtended;
            Locations_ListBox.Size = new Size(501, 141);
            Locations_ListBox.TabIndex = 1;
            toolTip1.SetToolTip(Locations_ListBox, "Choose one or more responsible locations, or press DELETE to remove selected items from list");
            Locations_ListBox.KeyDown += Locations_ListBox_KeyDown;
            // 
            // BrowseLocations_Button
            // 
            BrowseLocations_Button.AutoSize = true;
            BrowseLocations_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BrowseLocations_Button.Dock = DockStyle.Right;
            BrowseLocations_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            BrowseLocations_Button.Location = new Point(513, 6);
            BrowseLocations_Button.Name = "BrowseLocations_Button";
            BrowseLocations_Button.Size = new Size(26, 141);
            BrowseLocations_Button.TabIndex = 2;
            BrowseLocations_Button.Text = "...";
            toolTip1.SetToolTip(BrowseLocations_Button, "Select a location (only available when no default responsible location exists for the selected action)");
            BrowseLocations_Button.UseVisualStyleBackColor = true;
            BrowseLocations_Button.Click += BrowseLocations_Button_Click;
            // 
            // Scheduling_GroupBox
            // 
            Scheduling_GroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Scheduling_GroupBox.Controls.Add(flowLayoutPanel1);
            Scheduling_GroupBox.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Scheduling_GroupBox.Location = new Point(3, 3);
            Scheduling_GroupBox.MinimumSize = new Size(290, 70);
            Scheduling_GroupBox.Name = "Scheduling_GroupBox";
            Scheduling_GroupBox.Size = new Size(353, 70);
            Scheduling_GroupBox.TabIndex = 0;
            Scheduling_GroupBox.TabStop = false;
            Scheduling_GroupBox.Text = "Scheduling of the New Action. New Action Starts";
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            flowLayoutPanel1.Controls.Add(StartDate_DateTimePicker);
            flowLayoutPanel1.Location = new Point(6, 22);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(317, 42);
            flowLayoutPanel1.TabIndex = 0;
            // 
            // StartDate_DateTimePicker
            // 
            StartDate_DateTimePicker.CalendarFont = new Font("Segoe UI", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            StartDate_DateTimePicker.CustomFormat = " dd/MM/yyyy hh:mm tt";
            StartDate_DateTimePicker.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            StartDate_DateTimePicker.Format = DateTimePickerFormat.Custom;
            StartDate_DateTimePicker.Location = new Point(3, 3);
            StartDate_DateTimePicker.MinimumSize = new Size(120, 30);
            StartDate_DateTimePicker.Name = "StartDate_DateTimePicker";
            StartDate_DateTimePicker.Size = new Size(161, 30);
            StartDate_DateTimePicker.TabIndex = 0;
            toolTip1.SetToolTip(StartDate_DateTimePicker, "If required, alter the due date");
            StartDate_DateTimePicker.ValueChanged += StartDate_DateTimePicker_ValueChanged;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = AnchorStyles.Bottom;
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Cancel_Button.Location = new Point(458, 38);
            Cancel_Button.MinimumSize = new Size(90, 35);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(90, 35);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "Cancel";
            toolTip1.SetToolTip(Cancel_Button, "Ignore settings, close this form");
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // Save_Button
            // 
            Save_Button.Anchor = AnchorStyles.Bottom;
            Save_Button.AutoSize = true;
            Save_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Save_Button.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Save_Button.Location = new Point(362, 38);
            Save_Button.MinimumSize = new Size(90, 35);
            Save_Button.Name = "Save_Button";
            Save_Button.Size = new Size(90, 35);
            Save_Button.TabIndex = 1;
            Save_Button.Text = "Save";
            toolTip1.SetToolTip(Save_Button, "Save settings, close this form");
            Save_Button.UseVisualStyleBackColor = true;
            Save_Button.Click += Save_Button_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(ResponsibleLocations_GroupBox, 0, 1);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 0);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel4, 0, 2);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tableLayoutPanel1.Location = new Point(6, 6);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.Size = new Size(557, 303);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel2.Controls.Add(BrowseActions_Button, 1, 1);
            tableLayoutPanel2.Controls.Add(Actions_ComboBox, 0, 1);
            tableLayoutPanel2.Controls.Add(Action_Label, 0, 0);
            tableLayoutPanel2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tableLayoutPanel2.Location = new Point(9, 0);
            tableLayoutPanel2.Margin = new Padding(9, 0, 9, 0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 2;
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.Size = new Size(539, 40);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel4.AutoSize = true;
            tableLayoutPanel4.ColumnCount = 3;
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel4.Controls.Add(Cancel_Button, 2, 0);
            tableLayoutPanel4.Controls.Add(Save_Button, 1, 0);
            tableLayoutPanel4.Controls.Add(Scheduling_GroupBox, 0, 0);
            tableLayoutPanel4.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            tableLayoutPanel4.Location = new Point(3, 224);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 1;
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel4.Size = new Size(551, 76);
            tableLayoutPanel4.TabIndex = 2;
            // 
            // RecordAction_Form
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = Cancel_Button;
            ClientSize = new Size(569, 315);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(540, 320);
            Name = "RecordAction_Form";
            Padding = new Padding(6);
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "AlraVia Content Manager - Insert Action";
            ResponsibleLocations_GroupBox.ResumeLayout(false);
            ResponsibleLocations_GroupBox.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            Scheduling_GroupBox.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            ResumeLayout(false);
        }
    }
}
