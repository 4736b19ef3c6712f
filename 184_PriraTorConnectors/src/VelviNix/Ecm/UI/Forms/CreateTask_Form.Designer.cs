namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms
{
	partial class CreateTask_Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DateTimePicker Deadline_DateTimePicker;
		private System.Windows.Forms.Label Task_Label;
		private System.Windows.Forms.RadioButton Period_RadioButton;
		private System.Windows.Forms.Button OK_Button;
		private System.Windows.Forms.Button Cancel_Button;
		private System.Windows.Forms.RadioButton None_RadioButton;
		private System.Windows.Forms.RadioButton Deadline_RadioButton;
		private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel Task_TableLayoutPanel;
		private System.Windows.Forms.Button SelectTask_Button;
		private System.Windows.Forms.TextBox TaskName_TextBox;
		private System.Windows.Forms.TableLayoutPanel Deadline_TableLayoutPanel;
		private System.Windows.Forms.GroupBox Deadline_GroupBox;
		private System.Windows.Forms.TableLayoutPanel Assignees_TableLayoutPanel;
		private System.Windows.Forms.TextBox Assignee_TextBox;
		private System.Windows.Forms.Button SelectAssignee_Button;
		private System.Windows.Forms.Label Assignee_Label;
		private System.Windows.Forms.GroupBox Tasks_GroupBox;
		private System.Windows.Forms.DataGridView Tasks_DataGridView;
		private System.Windows.Forms.Button Add_Button;
		private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
		private System.Windows.Forms.Button New_Button;
		private System.Windows.Forms.Button Save_Button;
		private System.Windows.Forms.Button Remove_Button;
		private System.Windows.Forms.ToolTip Main_ToolTip;
		private System.Windows.Forms.FlowLayoutPanel TaskActions_FlowLayoutPanel;
		private System.Windows.Forms.DataGridViewTextBoxColumn TaskName_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn TaskId_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn UserName_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn UserID_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn Deadline_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn Minutes_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn Hours_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn WorkDays_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn Days_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn Months_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn Years_Column;
		private System.Windows.Forms.DataGridViewTextBoxColumn TaskDeadline_Column;
		private System.Windows.Forms.TableLayoutPanel Periods_TableLayoutPanel;
		private System.Windows.Forms.Label Minutes_Label;
		private System.Windows.Forms.Label Hours_Label;
		private System.Windows.Forms.Label WorkDays_Label;
		private System.Windows.Forms.TextBox Minutes_TextBox;
		private System.Windows.Forms.TextBox Years_TextBox;
		private System.Windows.Forms.TextBox Months_TextBox;
		private System.Windows.Forms.TextBox Days_TextBox;
		private System.Windows.Forms.Label Years_Label;
		private System.Windows.Forms.Label Months_Label;
		private System.Windows.Forms.Label Days_Label;
		private System.Windows.Forms.TextBox Hours_TextBox;
		private System.Windows.Forms.TextBox WorkDays_TextBox;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateTask_Form));
			this.Deadline_RadioButton = new System.Windows.Forms.RadioButton();
			this.Deadline_DateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.Task_Label = new System.Windows.Forms.Label();
			this.Period_RadioButton = new System.Windows.Forms.RadioButton();
			this.OK_Button = new System.Windows.Forms.Button();
			this.Cancel_Button = new System.Windows.Forms.Button();
			this.None_RadioButton = new System.Windows.Forms.RadioButton();
			this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.Task_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.SelectTask_Button = new System.Windows.Forms.Button();
			this.TaskName_TextBox = new System.Windows.Forms.TextBox();
			this.Deadline_GroupBox = new System.Windows.Forms.GroupBox();
			this.Deadline_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.Periods_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.Minutes_Label = new System.Windows.Forms.Label();
			this.Hours_Label = new System.Windows.Forms.Label();
			this.WorkDays_Label = new System.Windows.Forms.Label();
			this.Minutes_TextBox = new System.Windows.Forms.TextBox();
			this.Years_TextBox = new System.Windows.Forms.TextBox();
			this.Months_TextBox = new System.Windows.Forms.TextBox();
			this.Days_TextBox = new System.Windows.Forms.TextBox();
			this.Years_Label = new System.Windows.Forms.Label();
			this.Months_Label = new System.Windows.Forms.Label();
			this.Days_Label = new System.Windows.Forms.Label();
			this.Hours_TextBox = new System.Windows.Forms.TextBox();
			this.WorkDays_TextBox = new System.Windows.Forms.TextBox();
			this.Assignees_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.Assignee_TextBox = new System.Windows.Forms.TextBox();
			this.SelectAssignee_Button = new System.Windows.Forms.Button();
			this.Assignee_Label = new System.Windows.Forms.Label();
			this.Tasks_GroupBox = new System.Windows.Forms.GroupBox();
			this.Tasks_DataGridView = new System.Windows.Forms.DataGridView();
			this.TaskName_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.TaskId_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.UserName_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.UserID_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Deadline_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Minutes_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Hours_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.WorkDays_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Days_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Months_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Years_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.TaskDeadline_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.TaskActions_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.New_Button = new System.Windows.Forms.Button();
			this.Save_Button = new System.Windows.Forms.Button();
			this.Add_Button = new System.Windows.Forms.Button();
			this.Remove_Button = new System.Windows.Forms.Button();
			this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.Main_TableLayoutPanel.SuspendLayout();
			this.Task_TableLayoutPanel.SuspendLayout();
			this.Deadline_GroupBox.SuspendLayout();
			this.Deadline_TableLayoutPanel.SuspendLayout();
			this.Periods_TableLayoutPanel.SuspendLayout();
			this.Assignees_TableLayoutPanel.SuspendLayout();
			this.Tasks_GroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Tasks_DataGridView)).BeginInit();
			this.Buttons_FlowLayoutPanel.SuspendLayout();
			this.TaskActions_FlowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// Deadline_RadioButton
			// 
			this.Deadline_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Deadline_RadioButton.AutoSize = true;
			this.Deadline_RadioButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Deadline_RadioButton.Location = new System.Drawing.Point(3, 5);
			this.Deadline_RadioButton.Name = "Deadline_RadioButton";
			this.Deadline_RadioButton.Size = new System.Drawing.Size(49, 19);
			this.Deadline_RadioButton.TabIndex = 0;
			this.Deadline_RadioButton.Text = "Date";
			this.Main_ToolTip.SetToolTip(this.Deadline_RadioButton, "Specify a deadline by date");
			this.Deadline_RadioButton.UseVisualStyleBackColor = true;
			this.Deadline_RadioButton.CheckedChanged += new System.EventHandler(this.Deadline_RadioButton_CheckedChanged);
			// 
			// Deadline_DateTimePicker
			// 
			this.Deadline_DateTimePicker.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Deadline_DateTimePicker.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Deadline_DateTimePicker.Location = new System.Drawing.Point(68, 3);
			this.Deadline_DateTimePicker.Name = "Deadline_DateTimePicker";
			this.Deadline_DateTimePicker.Size = new System.Drawing.Size(200, 23);
			this.Deadline_DateTimePicker.TabIndex = 1;
			// 
			// Task_Label
			// 
			this.Task_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Task_Label.AutoSize = true;
			this.Task_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Task_Label.Location = new System.Drawing.Point(3, 11);
			this.Task_Label.Name = "Task_Label";
			this.Task_Label.Size = new System.Drawing.Size(69, 15);
			this.Task_Label.TabIndex = 0;
			this.Task_Label.Text = "Create Task:";
			// 
			// Period_RadioButton
			// 
			this.Period_RadioButton.AutoSize = true;
			this.Period_RadioButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Period_RadioButton.Location = new System.Drawing.Point(3, 32);
			this.Period_RadioButton.Name = "Period_RadioButton";
			this.Period_RadioButton.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.Period_RadioButton.Size = new System.Drawing.Size(59, 23);
			this.Period_RadioButton.TabIndex = 2;
			this.Period_RadioButton.Text = "Period";
			this.Main_ToolTip.SetToolTip(this.Period_RadioButton, "Specify a deadline by period (Minutes, Hours, Days, Work days, Months, Years)");
			this.Period_RadioButton.UseVisualStyleBackColor = true;
			this.Period_RadioButton.CheckedChanged += new System.EventHandler(this.Period_RadioButton_CheckedChanged);
			// 
			// OK_Button
			// 
			this.OK_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.OK_Button.AutoSize = true;
			this.OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.OK_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.OK_Button.Location = new System.Drawing.Point(38, 3);
			this.OK_Button.MinimumSize = new System.Drawing.Size(90, 30);
			this.OK_Button.Name = "OK_Button";
			this.OK_Button.Size = new System.Drawing.Size(90, 30);
			this.OK_Button.TabIndex = 4;
			this.OK_Button.Text = "&OK";
			this.Main_ToolTip.SetToolTip(this.OK_Button, "Save changes and close the form");
			this.OK_Button.UseVisualStyleBackColor = true;
			this.OK_Button.Click += new System.EventHandler(this.OK_Button_Click);
			// 
			// Cancel_Button
			// 
			this.Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Cancel_Button.AutoSize = true;
			this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Cancel_Button.Location = new System.Drawing.Point(134, 3);
			this.Cancel_Button.MinimumSize = new System.Drawing.Size(90, 30);
			this.Cancel_Button.Name = "Cancel_Button";
			this.Cancel_Button.Size = new System.Drawing.Size(90, 30);
			this.Cancel_Button.TabIndex = 5;
			this.Cancel_Button.Text = "&Cancel";
			this.Main_ToolTip.SetToolTip(this.Cancel_Button, "Close this window without saving changes");
			this.Cancel_Button.UseVisualStyleBackColor = true;
			this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
			// 
			// None_RadioButton
			// 
			this.None_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.None_RadioButton.AutoSize = true;
			this.None_RadioButton.Checked = true;
			this.None_RadioButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.None_RadioButton.Location = new System.Drawing.Point(3, 125);
			this.None_RadioButton.Name = "None_RadioButton";
			this.None_RadioButton.Size = new System.Drawing.Size(54, 19);
			this.None_RadioButton.TabIndex = 5;
			this.None_RadioButton.TabStop = true;
			this.None_RadioButton.Text = "None";
			this.Main_ToolTip.SetToolTip(this.None_RadioButton, "No deadline");
			this.None_RadioButton.UseVisualStyleBackColor = true;
			this.None_RadioButton.CheckedChanged += new System.EventHandler(this.None_RadioButton_CheckedChanged);
			// 
			// Main_TableLayoutPanel
			// 
			this.Main_TableLayoutPanel.AutoSize = true;
			this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Main_TableLayoutPanel.ColumnCount = 3;
			this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Main_TableLayoutPanel.Controls.Add(this.Task_Label, 0, 0);
			this.Main_TableLayoutPanel.Controls.Add(this.Task_TableLayoutPanel, 1, 0);
			this.Main_TableLayoutPanel.Controls.Add(this.Deadline_GroupBox, 0, 2);
			this.Main_TableLayoutPanel.Controls.Add(this.Assignees_TableLayoutPanel, 1, 1);
			this.Main_TableLayoutPanel.Controls.Add(this.Assignee_Label, 0, 1);
			this.Main_TableLayoutPanel.Controls.Add(this.Tasks_GroupBox, 0, 3);
			this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 2, 4);
			this.Main_TableLayoutPanel.Controls.Add(this.TaskActions_FlowLayoutPanel, 0, 4);
			this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Main_TableLayoutPanel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Main_TableLayoutPanel.Location = new System.Drawing.Point(6, 6);
			this.Main_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
			this.Main_TableLayoutPanel.RowCount = 5;
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Main_TableLayoutPanel.Size = new System.Drawing.Size(653, 462);
			this.Main_TableLayoutPanel.TabIndex = 0;
			// 
			// Task_TableLayoutPanel
			// 
			this.Task_TableLayoutPanel.AutoSize = true;
			this.Task_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Task_TableLayoutPanel.ColumnCount = 2;
			this.Main_TableLayoutPanel.SetColumnSpan(this.Task_TableLayoutPanel, 2);
			this.Task_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Task_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Task_TableLayoutPanel.Controls.Add(this.SelectTask_Button, 1, 0);
			this.Task_TableLayoutPanel.Controls.Add(this.TaskName_TextBox, 0, 0);
			this.Task_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Task_TableLayoutPanel.Location = new System.Drawing.Point(78, 3);
			this.Task_TableLayoutPanel.Name = "Task_TableLayoutPanel";
			this.Task_TableLayoutPanel.RowCount = 1;
			this.Task_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Task_TableLayoutPanel.Size = new System.Drawing.Size(572, 31);
			this.Task_TableLayoutPanel.TabIndex = 1;
			// 
			// SelectTask_Button
			// 
			this.SelectTask_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.SelectTask_Button.AutoSize = true;
			this.SelectTask_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.SelectTask_Button.Location = new System.Drawing.Point(543, 3);
			this.SelectTask_Button.Name = "SelectTask_Button";
			this.SelectTask_Button.Size = new System.Drawing.Size(26, 25);
			this.SelectTask_Button.TabIndex = 1;
			this.SelectTask_Button.Text = "...";
			this.Main_ToolTip.SetToolTip(this.SelectTask_Button, "Choose a task type");
			this.SelectTask_Button.UseVisualStyleBackColor = true;
			this.SelectTask_Button.Click += new System.EventHandler(this.SelectTask_Button_Click);
			// 
			// TaskName_TextBox
			// 
			this.TaskName_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.TaskName_TextBox.BackColor = System.Drawing.SystemColors.Window;
			this.TaskName_TextBox.Location = new System.Drawing.Point(3, 4);
			this.TaskName_TextBox.Name = "TaskName_TextBox";
			this.TaskName_TextBox.ReadOnly = true;
			this.TaskName_TextBox.Size = new System.Drawing.Size(534, 23);
			this.TaskName_TextBox.TabIndex = 0;
			this.TaskName_TextBox.TextChanged += new System.EventHandler(this.TaskName_TextBox_TextChanged);
			// 
			// Deadline_GroupBox
			// 
			this.Deadline_GroupBox.AutoSize = true;
			this.Deadline_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Main_TableLayoutPanel.SetColumnSpan(this.Deadline_GroupBox, 3);
			this.Deadline_GroupBox.Controls.Add(this.Deadline_TableLayoutPanel);
			this.Deadline_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Deadline_GroupBox.Location = new System.Drawing.Point(3, 77);
			this.Deadline_GroupBox.Name = "Deadline_GroupBox";
			this.Deadline_GroupBox.Size = new System.Drawing.Size(647, 169);
			this.Deadline_GroupBox.TabIndex = 4;
			this.Deadline_GroupBox.TabStop = false;
			this.Deadline_GroupBox.Text = "Deadline";
			// 
			// Deadline_TableLayoutPanel
			// 
			this.Deadline_TableLayoutPanel.AutoSize = true;
			this.Deadline_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Deadline_TableLayoutPanel.ColumnCount = 2;
			this.Deadline_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Deadline_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Deadline_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.Deadline_TableLayoutPanel.Controls.Add(this.Periods_TableLayoutPanel, 1, 1);
			this.Deadline_TableLayoutPanel.Controls.Add(this.Deadline_RadioButton, 0, 0);
			this.Deadline_TableLayoutPanel.Controls.Add(this.None_RadioButton, 0, 2);
			this.Deadline_TableLayoutPanel.Controls.Add(this.Deadline_DateTimePicker, 1, 0);
			this.Deadline_TableLayoutPanel.Controls.Add(this.Period_RadioButton, 0, 1);
			this.Deadline_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Deadline_TableLayoutPanel.Location = new System.Drawing.Point(3, 19);
			this.Deadline_TableLayoutPanel.Name = "Deadline_TableLayoutPanel";
			this.Deadline_TableLayoutPanel.RowCount = 3;
			this.Deadline_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Deadline_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Deadline_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Deadline_TableLayoutPanel.Size = new System.Drawing.Size(641, 147);
			this.Deadline_TableLayoutPanel.TabIndex = 0;
			// 
			// Periods_TableLayoutPanel
			// 
			this.Periods_TableLayoutPanel.AutoSize = true;
			this.Periods_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Periods_TableLayoutPanel.ColumnCount = 5;
			this.Periods_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Periods_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Periods_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Periods_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Periods_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Periods_TableLayoutPanel.Controls.Add(this.Minutes_Label, 0, 0);
			this.Periods_TableLayoutPanel.Controls.Add(this.Hours_Label, 0, 1);
			this.Periods_TableLayoutPanel.Controls.Add(this.WorkDays_Label, 0, 2);
			this.Periods_TableLayoutPanel.Controls.Add(this.Minutes_TextBox, 1, 0);
			this.Periods_TableLayoutPanel.Controls.Add(this.Years_TextBox, 3, 2);
			this.Periods_TableLayoutPanel.Controls.Add(this.Months_TextBox, 3, 1);
			this.Periods_TableLayoutPanel.Controls.Add(this.Days_TextBox, 3, 0);
			this.Periods_TableLayoutPanel.Controls.Add(this.Years_Label, 2, 2);
			this.Periods_TableLayoutPanel.Controls.Add(this.Months_Label, 2, 1);
			this.Periods_TableLayoutPanel.Controls.Add(this.Days_Label, 2, 0);
			this.Periods_TableLayoutPanel.Controls.Add(this.Hours_TextBox, 1, 1);
			this.Periods_TableLayoutPanel.Controls.Add(this.WorkDays_TextBox, 1, 2);
			this.Periods_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Periods_TableLayoutPanel.Location = new System.Drawing.Point(68, 32);
			this.Periods_TableLayoutPanel.Name = "Periods_TableLayoutPanel";
			this.Periods_TableLayoutPanel.RowCount = 3;
			this.Periods_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Periods_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.Periods_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.Periods_TableLayoutPanel.Size = new System.Drawing.Size(570, 87);
			this.Periods_TableLayoutPanel.TabIndex = 6;
			// 
			// Minutes_Label
			// 
			this.Minutes_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Minutes_Label.AutoSize = true;
			this.Minutes_Label.Location = new System.Drawing.Point(3, 7);
			this.Minutes_Label.Name = "Minutes_Label";
			this.Minutes_Label.Size = new System.Drawing.Size(53, 15);
			this.Minutes_Label.TabIndex = 6;
			this.Minutes_Label.Text = "Minutes:";
			// 
			// Hours_Label
			// 
			this.Hours_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Hours_Label.AutoSize = true;
			this.Hours_Label.Location = new System.Drawing.Point(3, 36);
			this.Hours_Label.Name = "Hours_Label";
			this.Hours_Label.Size = new System.Drawing.Size(42, 15);
			this.Hours_Label.TabIndex = 7;
			this.Hours_Label.Text = "Hours:";
			// 
			// WorkDays_Label
			// 
			this.WorkDays_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.WorkDays_Label.AutoSize = true;
			this.WorkDays_Label.Location = new System.Drawing.Point(3, 65);
			this.WorkDays_Label.Name = "WorkDays_Label";
			this.WorkDays_Label.Size = new System.Drawing.Size(66, 15);
			this.WorkDays_Label.TabIndex = 8;
			this.WorkDays_Label.Text = "Work Days:";
			// 
			// Minutes_TextBox
			// 
			this.Minutes_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Minutes_TextBox.Location = new System.Drawing.Point(75, 3);
			this.Minutes_TextBox.Name = "Minutes_TextBox";
			this.Minutes_TextBox.Size = new System.Drawing.Size(40, 23);
			this.Minutes_TextBox.TabIndex = 12;
			// 
			// Years_TextBox
			// 
			this.Years_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Years_TextBox.Location = new System.Drawing.Point(178, 61);
			this.Years_TextBox.Name = "Years_TextBox";
			this.Years_TextBox.Size = new System.Drawing.Size(40, 23);
			this.Years_TextBox.TabIndex = 17;
			// 
			// Months_TextBox
			// 
			this.Months_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Months_TextBox.Location = new System.Drawing.Point(178, 32);
			this.Months_TextBox.Name = "Months_TextBox";
			this.Months_TextBox.Size = new System.Drawing.Size(40, 23);
			this.Months_TextBox.TabIndex = 16;
			// 
			// Days_TextBox
			// 
			this.Days_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Days_TextBox.Location = new System.Drawing.Point(178, 3);
			this.Days_TextBox.Name = "Days_TextBox";
			this.Days_TextBox.Size = new System.Drawing.Size(40, 23);
			this.Days_TextBox.TabIndex = 15;
			// 
			// Years_Label
			// 
			this.Years_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Years_Label.AutoSize = true;
			this.Years_Label.Location = new System.Drawing.Point(121, 65);
			this.Years_Label.Name = "Years_Label";
			this.Years_Label.Size = new System.Drawing.Size(37, 15);
			this.Years_Label.TabIndex = 11;
			this.Years_Label.Text = "Years:";
			// 
			// Months_Label
			// 
			this.Months_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Months_Label.AutoSize = true;
			this.Months_Label.Location = new System.Drawing.Point(121, 36);
			this.Months_Label.Name = "Months_Label";
			this.Months_Label.Size = new System.Drawing.Size(51, 15);
			this.Months_Label.TabIndex = 10;
			this.Months_Label.Text = "Months:";
			// 
			// Days_Label
			// 
			this.Days_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Days_Label.AutoSize = true;
			this.Days_Label.Location = new System.Drawing.Point(121, 7);
			this.Days_Label.Name = "Days_Label";
			this.Days_Label.Size = new System.Drawing.Size(35, 15);
			this.Days_Label.TabIndex = 9;
			this.Days_Label.Text = "Days:";
			// 
			// Hours_TextBox
			// 
			this.Hours_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Hours_TextBox.Location = new System.Drawing.Point(75, 32);
			this.Hours_TextBox.Name = "Hours_TextBox";
			this.Hours_TextBox.Size = new System.Drawing.Size(40, 23);
			this.Hours_TextBox.TabIndex = 13;
			// 
			// WorkDays_TextBox
			// 
			this.WorkDays_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.WorkDays_TextBox.Location = new System.Drawing.Point(75, 61);
			this.WorkDays_TextBox.Name = "WorkDays_TextBox";
			this.WorkDays_TextBox.Size = new System.Drawing.Size(40, 23);
			this.WorkDays_TextBox.TabIndex = 14;
			// 
			// Assignees_TableLayoutPanel
			// 
			this.Assignees_TableLayoutPanel.AutoSize = true;
			this.Assignees_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Assignees_TableLayoutPanel.ColumnCount = 2;
			this.Main_TableLayoutPanel.SetColumnSpan(this.Assignees_TableLayoutPanel, 2);
			this.Assignees_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Assignees_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.Assignees_TableLayoutPanel.Controls.Add(this.Assignee_TextBox, 0, 0);
			this.Assignees_TableLayoutPanel.Controls.Add(this.SelectAssignee_Button, 1, 0);
			this.Assignees_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Assignees_TableLayoutPanel.Location = new System.Drawing.Point(78, 40);
			this.Assignees_TableLayoutPanel.Name = "Assignees_TableLayoutPanel";
			this.Assignees_TableLayoutPanel.RowCount = 1;
			this.Assignees_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.Assignees_TableLayoutPanel.Size = new System.Drawing.Size(572, 31);
			this.Assignees_TableLayoutPanel.TabIndex = 3;
			// 
			// Assignee_TextBox
			// 
			this.Assignee_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.Assignee_TextBox.BackColor = System.Drawing.SystemColors.Window;
			this.Assignee_TextBox.Location = new System.Drawing.Point(3, 4);
			this.Assignee_TextBox.Name = "Assignee_TextBox";
			this.Assignee_TextBox.ReadOnly = true;
			this.Assignee_TextBox.Size = new System.Drawing.Size(534, 23);
			this.Assignee_TextBox.TabIndex = 0;
			this.Assignee_TextBox.TextChanged += new System.EventHandler(this.Assignee_TextBox_TextChanged);
			// 
			// SelectAssignee_Button
			// 
			this.SelectAssignee_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.SelectAssignee_Button.AutoSize = true;
			this.SelectAssignee_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.SelectAssignee_Button.Location = new System.Drawing.Point(543, 3);
			this.SelectAssignee_Button.Name = "SelectAssignee_Button";
			this.SelectAssignee_Button.Size = new System.Drawing.Size(26, 25);
			this.SelectAssignee_Button.TabIndex = 1;
			this.SelectAssignee_Button.Text = "...";
			this.Main_ToolTip.SetToolTip(this.SelectAssignee_Button, "Assign task to a user or group");
			this.SelectAssignee_Button.UseVisualStyleBackColor = true;
			this.SelectAssignee_Button.Click += new System.EventHandler(this.SelectAssignee_Button_Click);
			// 
			// Assignee_Label
			// 
			this.Assignee_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.Assignee_Label.AutoSize = true;
			this.Assignee_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Assignee_Label.Location = new System.Drawing.Point(3, 48);
			this.Assignee_Label.Name = "Assignee_Label";
			this.Assignee_Label.Size = new System.Drawing.Size(60, 15);
			this.Assignee_Label.TabIndex = 2;
			this.Assignee_Label.Text = "Assign To:";
			// 
			// Tasks_GroupBox
			// 
			this.Tasks_GroupBox.AutoSize = true;
			this.Tasks_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Main_TableLayoutPanel.SetColumnSpan(this.Tasks_GroupBox, 3);
			this.Tasks_GroupBox.Controls.Add(this.Tasks_DataGridView);
			this.Tasks_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Tasks_GroupBox.Location = new System.Drawing.Point(3, 252);
			this.Tasks_GroupBox.Name = "Tasks_GroupBox";
			this.Tasks_GroupBox.Size = new System.Drawing.Size(647, 165);
			this.Tasks_GroupBox.TabIndex = 5;
			this.Tasks_GroupBox.TabStop = false;
			this.Tasks_GroupBox.Text = "Tasks";
			// 
			// Tasks_DataGridView
			// 
			this.Tasks_DataGridView.AllowUserToAddRows = false;
			this.Tasks_DataGridView.AllowUserToDeleteRows = false;
			this.Tasks_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.Tasks_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.TaskName_Column,
			this.TaskId_Column,
			this.UserName_Column,
			this.UserID_Column,
			this.Deadline_Column,
			this.Minutes_Column,
			this.Hours_Column,
			this.WorkDays_Column,
			this.Days_Column,
			this.Months_Column,
			this.Years_Column,
			this.TaskDeadline_Column});
			this.Tasks_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Tasks_DataGridView.Location = new System.Drawing.Point(3, 19);
			this.Tasks_DataGridView.MultiSelect = false;
			this.Tasks_DataGridView.Name = "Tasks_DataGridView";
			this.Tasks_DataGridView.ReadOnly = true;
			this.Tasks_DataGridView.RowHeadersVisible = false;
			this.Tasks_DataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.Tasks_DataGridView.Size = new System.Drawing.Size(641, 143);
			this.Tasks_DataGridView.TabIndex = 0;
			this.Tasks_DataGridView.SelectionChanged += new System.EventHandler(this.Tasks_DataGridView_SelectionChanged);
			this.Tasks_DataGridView.Click += new System.EventHandler(this.Tasks_DataGridView_Click);
			// 
			// TaskName_Column
			// 
			this.TaskName_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.TaskName_Column.HeaderText = "Task Name";
			this.TaskName_Column.Name = "TaskName_Column";
			this.TaskName_Column.ReadOnly = true;
			this.TaskName_Column.Width = 89;
			// 
			// TaskId_Column
			// 
			this.TaskId_Column.HeaderText = "Task ID";
			this.TaskId_Column.Name = "TaskId_Column";
			this.TaskId_Column.ReadOnly = true;
			this.TaskId_Column.Visible = false;
			// 
			// UserName_Column
			// 
			this.UserName_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.UserName_Column.HeaderText = "User Name";
			this.UserName_Column.Name = "UserName_Column";
			this.UserName_Column.ReadOnly = true;
			this.UserName_Column.Width = 90;
			// 
			// UserID_Column
			// 
			this.UserID_Column.HeaderText = "User ID";
			this.UserID_Column.Name = "UserID_Column";
			this.UserID_Column.ReadOnly = true;
			this.UserID_Column.Visible = false;
			// 
			// Deadline_Column
			// 
			this.Deadline_Column.HeaderText = "Deadline";
			this.Deadline_Column.Name = "Deadline_Column";
			this.Deadline_Column.ReadOnly = true;
			this.Deadline_Column.Visible = false;
			// 
			// Minutes_Column
			// 
			this.Minutes_Column.HeaderText = "Minutes";
			this.Minutes_Column.Name = "Minutes_Column";
			this.Minutes_Column.ReadOnly = true;
			this.Minutes_Column.Visible = false;
			// 
			// Hours_Column
			// 
			this.Hours_Column.HeaderText = "Hours";
			this.Hours_Column.Name = "Hours_Column";
			this.Hours_Column.ReadOnly = true;
			this.Hours_Column.Visible = false;
			// 
			// WorkDays_Column
			// 
			this.WorkDays_Column.HeaderText = "Work Days";
			this.WorkDays_Column.Name = "WorkDays_Column";
			this.WorkDays_Column.ReadOnly = true;
			this.WorkDays_Column.Visible = false;
			// 
			// Days_Column
			// 
			this.Days_Column.HeaderText = "Days";
			this.Days_Column.Name = "Days_Column";
			this.Days_Column.ReadOnly = true;
			this.Days_Column.Visible = false;
			// 
			// Months_Column
			// 
			this.Months_Column.HeaderText = "Months";
			this.Months_Column.Name = "Months_Column";
			this.Months_Column.ReadOnly = true;
			this.Months_Column.Visible = false;
			// 
			// Years_Column
			// 
			this.Years_Column.HeaderText = "Years";
			this.Years_Column.Name = "Years_Column";
			this.Years_Column.ReadOnly = true;
			this.Years_Column.Visible = false;
			// 
			// TaskDeadline_Column
			// 
			this.TaskDeadline_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.TaskDeadline_Column.HeaderText = "TaskDeadline";
			this.TaskDeadline_Column.Name = "TaskDeadline_Column";
			this.TaskDeadline_Column.ReadOnly = true;
			// 
			// Buttons_FlowLayoutPanel
			// 
			this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
			this.Buttons_FlowLayoutPanel.Controls.Add(this.OK_Button);
			this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(423, 423);
			this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
			this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(227, 36);
			this.Buttons_FlowLayoutPanel.TabIndex = 6;
			this.Buttons_FlowLayoutPanel.WrapContents = false;
			// 
			// TaskActions_FlowLayoutPanel
			// 
			this.TaskActions_FlowLayoutPanel.AutoSize = true;
			this.TaskActions_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Main_TableLayoutPanel.SetColumnSpan(this.TaskActions_FlowLayoutPanel, 2);
			this.TaskActions_FlowLayoutPanel.Controls.Add(this.New_Button);
			this.TaskActions_FlowLayoutPanel.Controls.Add(this.Save_Button);
			this.TaskActions_FlowLayoutPanel.Controls.Add(this.Add_Button);
			this.TaskActions_FlowLayoutPanel.Controls.Add(this.Remove_Button);
			this.TaskActions_FlowLayoutPanel.Location = new System.Drawing.Point(3, 423);
			this.TaskActions_FlowLayoutPanel.Name = "TaskActions_FlowLayoutPanel";
			this.TaskActions_FlowLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
			this.TaskActions_FlowLayoutPanel.Size = new System.Drawing.Size(414, 36);
			this.TaskActions_FlowLayoutPanel.TabIndex = 7;
			this.TaskActions_FlowLayoutPanel.WrapContents = false;
			// 
			// New_Button
			// 
			this.New_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.New_Button.AutoSize = true;
			this.New_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.New_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.New_Button.Location = new System.Drawing.Point(3, 3);
			this.New_Button.MinimumSize = new System.Drawing.Size(90, 30);
			this.New_Button.Name = "New_Button";
			this.New_Button.Size = new System.Drawing.Size(90, 30);
			this.New_Button.TabIndex = 0;
			this.New_Button.Text = "&New";
			this.Main_ToolTip.SetToolTip(this.New_Button, "Create a new task using the default settings");
			this.New_Button.UseVisualStyleBackColor = true;
			this.New_Button.Click += new System.EventHandler(this.New_Button_Click);
			// 
			// Save_Button
			// 
			this.Save_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Save_Button.AutoSize = true;
			this.Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Save_Button.Enabled = false;
			this.Save_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Save_Button.Location = new System.Drawing.Point(99, 3);
			this.Save_Button.MinimumSize = new System.Drawing.Size(90, 30);
			this.Save_Button.Name = "Save_Button";
			this.Save_Button.Size = new System.Drawing.Size(90, 30);
			this.Save_Button.TabIndex = 1;
			this.Save_Button.Text = "&Save";
			this.Main_ToolTip.SetToolTip(this.Save_Button, "Save changes to the currently selected task");
			this.Save_Button.UseVisualStyleBackColor = true;
			this.Save_Button.Click += new System.EventHandler(this.Save_Button_Click);
			// 
			// Add_Button
			// 
			this.Add_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Add_Button.AutoSize = true;
			this.Add_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Add_Button.Enabled = false;
			this.Add_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Add_Button.Location = new System.Drawing.Point(195, 3);
			this.Add_Button.MinimumSize = new System.Drawing.Size(90, 30);
			this.Add_Button.Name = "Add_Button";
			this.Add_Button.Size = new System.Drawing.Size(90, 30);
			this.Add_Button.TabIndex = 2;
			this.Add_Button.Text = "&Add";
			this.Main_ToolTip.SetToolTip(this.Add_Button, "Add a new task using the specified criteria");
			this.Add_Button.UseVisualStyleBackColor = true;
			this.Add_Button.Click += new System.EventHandler(this.Add_Button_Click);
			// 
			// Remove_Button
			// 
			this.Remove_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.Remove_Button.AutoSize = true;
			this.Remove_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Remove_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Remove_Button.Location = new System.Drawing.Point(291, 3);
			this.Remove_Button.MinimumSize = new System.Drawing.Size(90, 30);
			this.Remove_Button.Name = "Remove_Button";
			this.Remove_Button.Size = new System.Drawing.Size(90, 30);
			this.Remove_Button.TabIndex = 3;
			this.Remove_Button.Text = "&Remove";
			this.Main_ToolTip.SetToolTip(this.Remove_Button, "Remove the selected task");
			this.Remove_Button.UseVisualStyleBackColor = true;
			this.Remove_Button.Click += new System.EventHandler(this.Remove_Button_Click);
			// 
			// CreateTask_Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.CancelButton = this.Cancel_Button;
			this.ClientSize = new System.Drawing.Size(665, 474);
			this.Controls.Add(this.Main_TableLayoutPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(681, 512);
			this.Name = "CreateTask_Form";
			this.Padding = new System.Windows.Forms.Padding(6);
			this.Text = "Create Task";
			this.Main_TableLayoutPanel.ResumeLayout(false);
			this.Main_TableLayoutPanel.PerformLayout();
			this.Task_TableLayoutPanel.ResumeLayout(false);
			this.Task_TableLayoutPanel.PerformLayout();
			this.Deadline_GroupBox.ResumeLayout(false);
			this.Deadline_GroupBox.PerformLayout();
			this.Deadline_TableLayoutPanel.ResumeLayout(false);
			this.Deadline_TableLayoutPanel.PerformLayout();
			this.Periods_TableLayoutPanel.ResumeLayout(false);
			this.Periods_TableLayoutPanel.PerformLayout();
			this.Assignees_TableLayoutPanel.ResumeLayout(false);
			this.Assignees_TableLayoutPanel.PerformLayout();
			this.Tasks_GroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.Tasks_DataGridView)).EndInit();
			this.Buttons_FlowLayoutPanel.ResumeLayout(false);
			this.Buttons_FlowLayoutPanel.PerformLayout();
			this.TaskActions_FlowLayoutPanel.ResumeLayout(false);
			this.TaskActions_FlowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
