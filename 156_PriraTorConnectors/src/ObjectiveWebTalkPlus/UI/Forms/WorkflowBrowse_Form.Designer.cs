using System.Diagnostics;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

internal partial class WorkflowBrowse_Form
{
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    ///     Clean up any resources being used.
    /// </summary>
    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    ///     This method is required for Windows Forms designer support.
    ///     Do not change the method contents inside the source code editor. The Forms designer might
    ///     not be able to load this method if it was changed manually.
    /// </summary>
    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowBrowse_Form));
        Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        Cancel_Button = new System.Windows.Forms.Button();
        Save_Button = new System.Windows.Forms.Button();
        SelectObjectType_GroupBox = new System.Windows.Forms.GroupBox();
        ObjectType_ComboBox = new System.Windows.Forms.ComboBox();
        SelectWorkflow_GroupBox = new System.Windows.Forms.GroupBox();
        Workflow_ComboBox = new System.Windows.Forms.ComboBox();
        ChangeSlipOwner_GroupBox = new System.Windows.Forms.GroupBox();
        SlipOwner_ComboBox = new System.Windows.Forms.ComboBox();
        AddSlipTitlePrefix_GroupBox = new System.Windows.Forms.GroupBox();
        SlipTitlePrefix_TextBox = new System.Windows.Forms.TextBox();
        AddSlipComment_GroupBox = new System.Windows.Forms.GroupBox();
        SlipComment_TextBox = new System.Windows.Forms.TextBox();
        Main_TableLayoutPanel.SuspendLayout();
        Buttons_FlowLayoutPanel.SuspendLayout();
        SelectObjectType_GroupBox.SuspendLayout();
        SelectWorkflow_GroupBox.SuspendLayout();
        ChangeSlipOwner_GroupBox.SuspendLayout();
        AddSlipTitlePrefix_GroupBox.SuspendLayout();
        AddSlipComment_GroupBox.SuspendLayout();
        SuspendLayout();
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 1;
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 5);
        Main_TableLayoutPanel.Controls.Add(SelectObjectType_GroupBox, 0, 0);
        Main_TableLayoutPanel.Controls.Add(SelectWorkflow_GroupBox, 0, 1);
        Main_TableLayoutPanel.Controls.Add(ChangeSlipOwner_GroupBox, 0, 2);
        Main_TableLayoutPanel.Controls.Add(AddSlipTitlePrefix_GroupBox, 0, 3);
        Main_TableLayoutPanel.Controls.Add(AddSlipComment_GroupBox, 0, 4);
        Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 6;
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(425, 385);
        Main_TableLayoutPanel.TabIndex = 0;
        // 
        // Buttons_FlowLayoutPanel
        // 
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Save_Button);
        Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 341);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(419, 41);
        Buttons_FlowLayoutPanel.TabIndex = 5;
        Buttons_FlowLayoutPanel.WrapContents = false;
        // 
        // Cancel_Button
        // 
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Cancel_Button.Location = new System.Drawing.Point(305, 3);
        Cancel_Button.MinimumSize = new System.Drawing.Size(111, 35);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(111, 35);
        Cancel_Button.TabIndex = 1;
        Cancel_Button.Text = "&Cancel";
        Cancel_Button.UseVisualStyleBackColor = true;
        // 
        // Save_Button
        // 
        Save_Button.AutoSize = true;
        Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Save_Button.Enabled = false;
        Save_Button.Location = new System.Drawing.Point(188, 3);
        Save_Button.MinimumSize = new System.Drawing.Size(111, 35);
        Save_Button.Name = "Save_Button";
        Save_Button.Size = new System.Drawing.Size(111, 35);
        Save_Button.TabIndex = 0;
        Save_Button.Text = "&Save";
        Save_Button.UseVisualStyleBackColor = true;
        Save_Button.Click += Save_Button_Click;
        // 
        // SelectObjectType_GroupBox
        // 
        SelectObjectType_GroupBox.AutoSize = true;
        SelectObjectType_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        SelectObjectType_GroupBox.Controls.Add(ObjectType_ComboBox);
        SelectObjectType_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        SelectObjectType_GroupBox.Location = new System.Drawing.Point(3, 3);
        SelectObjectType_GroupBox.Name = "SelectObjectType_GroupBox";
        SelectObjectType_GroupBox.Size = new System.Drawing.Size(419, 43);
        SelectObjectType_GroupBox.TabIndex = 0;
        SelectObjectType_GroupBox.TabStop = false;
        SelectObjectType_GroupBox.Text = "Select An Object Type";
        // 
        // ObjectType_ComboBox
        // 
        ObjectType_ComboBox.Dock = System.Windows.Forms.DockStyle.Top;
        ObjectType_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        ObjectType_ComboBox.FormattingEnabled = true;
        ObjectType_ComboBox.Location = new System.Drawing.Point(3, 17);
        ObjectType_ComboBox.Name = "ObjectType_ComboBox";
        ObjectType_ComboBox.Size = new System.Drawing.Size(413, 23);
        ObjectType_ComboBox.TabIndex = 0;
        ObjectType_ComboBox.SelectedIndexChanged += ObjectType_ComboBox_SelectedIndexChanged;
        // 
        // SelectWorkflow_GroupBox
        // 
        SelectWorkflow_GroupBox.AutoSize = true;
        SelectWorkflow_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        SelectWorkflow_GroupBox.Controls.Add(Workflow_ComboBox);
        SelectWorkflow_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        SelectWorkflow_GroupBox.Location = new System.Drawing.Point(3, 52);
        SelectWorkflow_GroupBox.Name = "SelectWorkflow_GroupBox";
        SelectWorkflow_GroupBox.Size = new System.Drawing.Size(419, 43);
        SelectWorkflow_GroupBox.TabIndex = 1;
        SelectWorkflow_GroupBox.TabStop = false;
        SelectWorkflow_GroupBox.Text = "Select A Workflow";
        // 
        // Workflow_ComboBox
        // 
        Workflow_ComboBox.Dock = System.Windows.Forms.DockStyle.Top;
        Workflow_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        Workflow_ComboBox.FormattingEnabled = true;
        Workflow_ComboBox.Location = new System.Drawing.Point(3, 17);
        Workflow_ComboBox.Name = "Workflow_ComboBox";
        Workflow_ComboBox.Size = new System.Drawing.Size(413, 23);
        Workflow_ComboBox.TabIndex = 0;
        Workflow_ComboBox.SelectedIndexChanged += Workflow_ComboBox_SelectedIndexChanged;
        // 
        // ChangeSlipOwner_GroupBox
        // 
        ChangeSlipOwner_GroupBox.AutoSize = true;
        ChangeSlipOwner_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        ChangeSlipOwner_GroupBox.Controls.Add(SlipOwner_ComboBox);
        ChangeSlipOwner_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        ChangeSlipOwner_GroupBox.Enabled = false;
        ChangeSlipOwner_GroupBox.Location = new System.Drawing.Point(3, 101);
        ChangeSlipOwner_GroupBox.Name = "ChangeSlipOwner_GroupBox";
        ChangeSlipOwner_GroupBox.Size = new System.Drawing.Size(419, 43);
        ChangeSlipOwner_GroupBox.TabIndex = 2;
        ChangeSlipOwner_GroupBox.TabStop = false;
        ChangeSlipOwner_GroupBox.Text = "Change Slip Owner";
        // 
        // SlipOwner_ComboBox
        // 
        SlipOwner_ComboBox.Dock = System.Windows.Forms.DockStyle.Top;
        SlipOwner_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        SlipOwner_ComboBox.FormattingEnabled = true;
        SlipOwner_ComboBox.Location = new System.Drawing.Point(3, 17);
        SlipOwner_ComboBox.Name = "SlipOwner_ComboBox";
        SlipOwner_ComboBox.Size = new System.Drawing.Size(413, 23);
        SlipOwner_ComboBox.TabIndex = 0;
        // 
        // AddSlipTitlePrefix_GroupBox
        // 
        AddSlipTitlePrefix_GroupBox.AutoSize = true;
        AddSlipTitlePrefix_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        AddSlipTitlePrefix_GroupBox.Controls.Add(SlipTitlePrefix_TextBox);
        AddSlipTitlePrefix_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        AddSlipTitlePrefix_GroupBox.Enabled = false;
        AddSlipTitlePrefix_GroupBox.Location = new System.Drawing.Point(3, 150);
        AddSlipTitlePrefix_GroupBox.Name = "AddSlipTitlePrefix_GroupBox";
        AddSlipTitlePrefix_GroupBox.Size = new System.Drawing.Size(419, 41);
        AddSlipTitlePrefix_GroupBox.TabIndex = 3;
        AddSlipTitlePrefix_GroupBox.TabStop = false;
        AddSlipTitlePrefix_GroupBox.Text = "Add A Slip Title Prefix";
        // 
        // SlipTitlePrefix_TextBox
        // 
        SlipTitlePrefix_TextBox.Dock = System.Windows.Forms.DockStyle.Top;
        SlipTitlePrefix_TextBox.Location = new System.Drawing.Point(3, 17);
        SlipTitlePrefix_TextBox.Name = "SlipTitlePrefix_TextBox";
        SlipTitlePrefix_TextBox.Size = new System.Drawing.Size(413, 21);
        SlipTitlePrefix_TextBox.TabIndex = 0;
        // 
        // AddSlipComment_GroupBox
        // 
        AddSlipComment_GroupBox.AutoSize = true;
        AddSlipComment_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        AddSlipComment_GroupBox.Controls.Add(SlipComment_TextBox);
        AddSlipComment_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        AddSlipComment_GroupBox.Enabled = false;
        AddSlipComment_GroupBox.Location = new System.Drawing.Point(3, 197);
        AddSlipComment_GroupBox.Name = "AddSlipComment_GroupBox";
        AddSlipComment_GroupBox.Size = new System.Drawing.Size(419, 138);
        AddSlipComment_GroupBox.TabIndex = 4;
        AddSlipComment_GroupBox.TabStop = false;
        AddSlipComment_GroupBox.Text = "Add A Slip Comment";
        // 
        // SlipComment_TextBox
        // 
        SlipComment_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        SlipComment_TextBox.Location = new System.Drawing.Point(3, 17);
        SlipComment_TextBox.Multiline = true;
        SlipComment_TextBox.Name = "SlipComment_TextBox";
        SlipComment_TextBox.Size = new System.Drawing.Size(413, 118);
        SlipComment_TextBox.TabIndex = 0;
        // 
        // WorkflowBrowse_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        CancelButton = Cancel_Button;
        ClientSize = new System.Drawing.Size(425, 385);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
        Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "WorkflowBrowse_Form";
        Text = "PriraTor - Insert Objective Workflow Item";
        Load += WorkflowBrowseForm_Load;
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        SelectObjectType_GroupBox.ResumeLayout(false);
        SelectWorkflow_GroupBox.ResumeLayout(false);
        ChangeSlipOwner_GroupBox.ResumeLayout(false);
        AddSlipTitlePrefix_GroupBox.ResumeLayout(false);
        AddSlipTitlePrefix_GroupBox.PerformLayout();
        AddSlipComment_GroupBox.ResumeLayout(false);
        AddSlipComment_GroupBox.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Button Save_Button;
    private System.Windows.Forms.GroupBox SelectObjectType_GroupBox;
    private System.Windows.Forms.GroupBox SelectWorkflow_GroupBox;
    private System.Windows.Forms.GroupBox ChangeSlipOwner_GroupBox;
    private System.Windows.Forms.GroupBox AddSlipTitlePrefix_GroupBox;
    private System.Windows.Forms.GroupBox AddSlipComment_GroupBox;
    private System.Windows.Forms.ComboBox ObjectType_ComboBox;
    private System.Windows.Forms.ComboBox Workflow_ComboBox;
    private System.Windows.Forms.ComboBox SlipOwner_ComboBox;
    private System.Windows.Forms.TextBox SlipTitlePrefix_TextBox;
    private System.Windows.Forms.TextBox SlipComment_TextBox;

    #endregion
}
