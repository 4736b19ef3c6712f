using PriraTor.Connectors.HPRecordsManager.UI.WinForms;
using System.Windows.Forms;

namespace PriraTor.Connectors.HPRecordsManager.Forms
{
	partial class Workflow_Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Workflow_Form));
			Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			WorkflowName_Label = new System.Windows.Forms.Label();
			NextAssignee_Label = new System.Windows.Forms.Label();
			Workflow_TextBox = new System.Windows.Forms.TextBox();
			Title_Label = new System.Windows.Forms.Label();
			Title_TextBox = new System.Windows.Forms.TextBox();
			NextAssignee_TextBox = new System.Windows.Forms.TextBox();
			SelectWorkflow_Button = new System.Windows.Forms.Button();
			SelectAssignee_Button = new System.Windows.Forms.Button();
			flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			WorkflowItem_DropDownButton = new UI.WinForms.DropDownButton();
			OK_Button = new System.Windows.Forms.Button();
			Cancel_Button = new System.Windows.Forms.Button();
			Workflows_DataGridView = new System.Windows.Forms.DataGridView();
			TemplateName_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			WorkflowTitle_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			NextAssignee_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
			Main_TableLayoutPanel.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)Workflows_DataGridView).BeginInit();
			SuspendLayout();
			// 
			// Main_TableLayoutPanel
			// 
			Main_TableLayoutPanel.AutoSize = true;
			Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Main_TableLayoutPanel.ColumnCount = 2;
			Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			Main_TableLayoutPanel.Controls.Add(WorkflowName_Label, 0, 0);
			Main_TableLayoutPanel.Controls.Add(NextAssignee_Label, 0, 5);
			Main_TableLayoutPanel.Controls.Add(Workflow_TextBox, 0, 1);
			Main_TableLayoutPanel.Controls.Add(Title_Label, 0, 2);
			Main_TableLayoutPanel.Controls.Add(Title_TextBox, 0, 3);
			Main_TableLayoutPanel.Controls.Add(NextAssignee_TextBox, 0, 6);
			Main_TableLayoutPanel.Controls.Add(SelectWorkflow_Button, 1, 1);
			Main_TableLayoutPanel.Controls.Add(SelectAssignee_Button, 1, 6);
			Main_TableLayoutPanel.Controls.Add(flowLayoutPanel1, 0, 7);
			Main_TableLayoutPanel.Controls.Add(Workflows_DataGridView, 0, 8);
			Main_TableLayoutPanel.Dock = DockStyle.Fill;
			Main_TableLayoutPanel.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
			Main_TableLayoutPanel.RowCount = 9;
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
			Main_TableLayoutPanel.Size = new System.Drawing.Size(605, 372);
			Main_TableLayoutPanel.TabIndex = 0;
			// 
			// WorkflowName_Label
			// 
			WorkflowName_Label.Anchor = AnchorStyles.Left;
			WorkflowName_Label.AutoSize = true;
			WorkflowName_Label.Font = new System.Drawing.Font("Segoe UI", 9F);
			WorkflowName_Label.Location = new System.Drawing.Point(3, 0);
			WorkflowName_Label.Name = "WorkflowName_Label";
			WorkflowName_Label.Size = new System.Drawing.Size(58, 15);
			WorkflowName_Label.TabIndex = 0;
			WorkflowName_Label.Text = "Workflow";
			// 
			// NextAssignee_Label
			// 
			NextAssignee_Label.Anchor = AnchorStyles.Left;
			NextAssignee_Label.AutoSize = true;
			NextAssignee_Label.Font = new System.Drawing.Font("Segoe UI", 9F);
			NextAssignee_Label.Location = new System.Drawing.Point(3, 88);
			NextAssignee_Label.Name = "NextAssignee_Label";
			NextAssignee_Label.Size = new System.Drawing.Size(82, 15);
			NextAssignee_Label.TabIndex = 5;
			NextAssignee_Label.Text = "Next Assignee";
			// 
			// Workflow_TextBox
			// 
			Workflow_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			Workflow_TextBox.Font = new System.Drawing.Font("Segoe UI", 9F);
			Workflow_TextBox.Location = new System.Drawing.Point(17, 18);
			Workflow_TextBox.Margin = new Padding(17, 1, 3, 3);
			Workflow_TextBox.Name = "Workflow_TextBox";
			Workflow_TextBox.Size = new System.Drawing.Size(553, 23);
			Workflow_TextBox.TabIndex = 1;
			// 
			// Title_Label
			// 
			Title_Label.Anchor = AnchorStyles.Left;
			Title_Label.AutoSize = true;
			Title_Label.Font = new System.Drawing.Font("Segoe UI", 9F);
			Title_Label.Location = new System.Drawing.Point(3, 46);
			Title_Label.Name = "Title_Label";
			Title_Label.Size = new System.Drawing.Size(29, 15);
			Title_Label.TabIndex = 3;
			Title_Label.Text = "Title";
			// 
			// Title_TextBox
			// 
			Title_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			Title_TextBox.Font = new System.Drawing.Font("Segoe UI", 9F);
			Title_TextBox.Location = new System.Drawing.Point(17, 62);
			Title_TextBox.Margin = new Padding(17, 1, 3, 3);
			Title_TextBox.Name = "Title_TextBox";
			Title_TextBox.Size = new System.Drawing.Size(553, 23);
			Title_TextBox.TabIndex = 4;
			// 
			// NextAssignee_TextBox
			// 
			NextAssignee_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			NextAssignee_TextBox.Font = new System.Drawing.Font("Segoe UI", 9F);
			NextAssignee_TextBox.Location = new System.Drawing.Point(17, 106);
			NextAssignee_TextBox.Margin = new Padding(17, 1, 3, 3);
			NextAssignee_TextBox.Name = "NextAssignee_TextBox";
			NextAssignee_TextBox.Size = new System.Drawing.Size(553, 23);
			NextAssignee_TextBox.TabIndex = 6;
			NextAssignee_TextBox.TextChanged += NextAssignee_TextBox_TextChanged;
			// 
			// SelectWorkflow_Button
			// 
			SelectWorkflow_Button.AutoSize = true;
			SelectWorkflow_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			SelectWorkflow_Button.Font = new System.Drawing.Font("Segoe UI", 9F);
			SelectWorkflow_Button.Location = new System.Drawing.Point(576, 18);
			SelectWorkflow_Button.Name = "SelectWorkflow_Button";
			SelectWorkflow_Button.Size = new System.Drawing.Size(26, 25);
			SelectWorkflow_Button.TabIndex = 2;
			SelectWorkflow_Button.Text = "...";
			SelectWorkflow_Button.UseVisualStyleBackColor = true;
			SelectWorkflow_Button.Click += SelectWorkflow_Button_Click;
			// 
			// SelectAssignee_Button
			// 
			SelectAssignee_Button.AutoSize = true;
			SelectAssignee_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			SelectAssignee_Button.Font = new System.Drawing.Font("Segoe UI", 9F);
			SelectAssignee_Button.Location = new System.Drawing.Point(576, 106);
			SelectAssignee_Button.Name = "SelectAssignee_Button";
			SelectAssignee_Button.Size = new System.Drawing.Size(26, 25);
			SelectAssignee_Button.TabIndex = 7;
			SelectAssignee_Button.Text = "...";
			SelectAssignee_Button.UseVisualStyleBackColor = true;
			SelectAssignee_Button.Click += SelectAssignee_Button_Click;
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			flowLayoutPanel1.AutoSize = true;
			flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Main_TableLayoutPanel.SetColumnSpan(flowLayoutPanel1, 2);
			flowLayoutPanel1.Controls.Add(WorkflowItem_DropDownButton);
			flowLayoutPanel1.Controls.Add(OK_Button);
			flowLayoutPanel1.Controls.Add(Cancel_Button);
			flowLayoutPanel1.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			flowLayoutPanel1.Location = new System.Drawing.Point(345, 137);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new System.Drawing.Size(257, 33);
			flowLayoutPanel1.TabIndex = 8;
			// 
			// WorkflowItem_DropDownButton
			// 
			WorkflowItem_DropDownButton.AutoSize = true;
			WorkflowItem_DropDownButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			WorkflowItem_DropDownButton.Location = new System.Drawing.Point(3, 3);
			WorkflowItem_DropDownButton.MinimumSize = new System.Drawing.Size(60, 25);
			WorkflowItem_DropDownButton.Name = "WorkflowItem_DropDownButton";
			WorkflowItem_DropDownButton.Size = new System.Drawing.Size(79, 27);
			WorkflowItem_DropDownButton.TabIndex = 2;
			WorkflowItem_DropDownButton.Text = "Add";
			WorkflowItem_DropDownButton.UseVisualStyleBackColor = true;
			WorkflowItem_DropDownButton.Click += Add_Button_Click;
			// 
			// OK_Button
			// 
			OK_Button.Anchor = AnchorStyles.None;
			OK_Button.AutoSize = true;
			OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			OK_Button.Font = new System.Drawing.Font("Segoe UI", 9F);
			OK_Button.Location = new System.Drawing.Point(88, 4);
			OK_Button.MinimumSize = new System.Drawing.Size(80, 25);
			OK_Button.Name = "OK_Button";
			OK_Button.Size = new System.Drawing.Size(80, 25);
			OK_Button.TabIndex = 0;
			OK_Button.Text = "&OK";
			OK_Button.UseVisualStyleBackColor = true;
			OK_Button.Click += OK_Button_Click;
			// 
			// Cancel_Button
			// 
			Cancel_Button.Anchor = AnchorStyles.None;
			Cancel_Button.AutoSize = true;
			Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Cancel_Button.DialogResult = DialogResult.Cancel;
			Cancel_Button.Font = new System.Drawing.Font("Segoe UI", 9F);
			Cancel_Button.Location = new System.Drawing.Point(174, 4);
			Cancel_Button.MinimumSize = new System.Drawing.Size(80, 25);
			Cancel_Button.Name = "Cancel_Button";
			Cancel_Button.Size = new System.Drawing.Size(80, 25);
			Cancel_Button.TabIndex = 1;
			Cancel_Button.Text = "&Cancel";
			Cancel_Button.UseVisualStyleBackColor = true;
			Cancel_Button.Click += Cancel_Button_Click;
			// 
			// Workflows_DataGridView
			// 
			Workflows_DataGridView.AllowUserToAddRows = false;
			Workflows_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			Workflows_DataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { TemplateName_Column, WorkflowTitle_Column, NextAssignee_Column });
			Main_TableLayoutPanel.SetColumnSpan(Workflows_DataGridView, 2);
			Workflows_DataGridView.Dock = DockStyle.Fill;
			Workflows_DataGridView.Location = new System.Drawing.Point(3, 176);
			Workflows_DataGridView.Name = "Workflows_DataGridView";
			Workflows_DataGridView.ReadOnly = true;
			Workflows_DataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			Workflows_DataGridView.Size = new System.Drawing.Size(599, 193);
			Workflows_DataGridView.TabIndex = 9;
			Workflows_DataGridView.CurrentCellChanged += Workflows_DataGridView_CurrentCellChanged;
			Workflows_DataGridView.SelectionChanged += Workflows_DataGridView_SelectionChanged;
			Workflows_DataGridView.KeyPress += Workflows_DataGridView_KeyPress;
			// 
			// TemplateName_Column
			// 
			TemplateName_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			TemplateName_Column.HeaderText = "Workflow Template";
			TemplateName_Column.Name = "TemplateName_Column";
			TemplateName_Column.ReadOnly = true;
			TemplateName_Column.Width = 132;
			// 
			// WorkflowTitle_Column
			// 
			WorkflowTitle_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			WorkflowTitle_Column.HeaderText = "Workflow Title";
			WorkflowTitle_Column.Name = "WorkflowTitle_Column";
			WorkflowTitle_Column.ReadOnly = true;
			// 
			// NextAssignee_Column
			// 
			NextAssignee_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			NextAssignee_Column.HeaderText = "Next Assignee";
			NextAssignee_Column.Name = "NextAssignee_Column";
			NextAssignee_Column.ReadOnly = true;
			NextAssignee_Column.Width = 106;
			// 
			// Workflow_Form
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			CancelButton = Cancel_Button;
			ClientSize = new System.Drawing.Size(605, 372);
			Controls.Add(Main_TableLayoutPanel);
			Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimumSize = new System.Drawing.Size(464, 200);
			Name = "Workflow_Form";
			Text = "PriraTor - HP Records Manager - Run Workflow";
			Main_TableLayoutPanel.ResumeLayout(false);
			Main_TableLayoutPanel.PerformLayout();
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)Workflows_DataGridView).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		private TableLayoutPanel Main_TableLayoutPanel;
		private Label WorkflowName_Label;
		private Label NextAssignee_Label;
		private TextBox Workflow_TextBox;
		private Label Title_Label;
		private TextBox Title_TextBox;
		private TextBox NextAssignee_TextBox;
		private FlowLayoutPanel flowLayoutPanel1;
		private Button OK_Button;
		private Button Cancel_Button;
		private Button SelectWorkflow_Button;
		private Button SelectAssignee_Button;
		private DataGridView Workflows_DataGridView;
		private DataGridViewTextBoxColumn NextAssignee_Column;
		private DataGridViewTextBoxColumn WorkflowTitle_Column;
		private DataGridViewTextBoxColumn TemplateName_Column;
		private DropDownButton WorkflowItem_DropDownButton;
	}
}
