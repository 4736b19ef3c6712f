namespace PriraTor.Desktop.IO.UI
{
    partial class ChooseSubfolder_Dialog
    {
        private System.ComponentModel.IContainer? components = null;

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseSubfolder_Dialog));
            Layout_Table = new TableLayoutPanel();
            Buttons_FlowPanel = new FlowLayoutPanel();
            OK_Button = new Button();
            Cancel_Button = new Button();
            Prompt_Label = new Label();
            ShowEmpties_CheckBox = new CheckBox();
            View_Tabs = new TabControl();
            Tree_Tab = new TabPage();
            Folder_Tree = new TreeView();
            List_Tab = new TabPage();
            Folder_ListView = new ListView();
            Layout_Table.SuspendLayout();
            Buttons_FlowPanel.SuspendLayout();
            View_Tabs.SuspendLayout();
            Tree_Tab.SuspendLayout();
            List_Tab.SuspendLayout();
            SuspendLayout();
            // 
            // Layout_Table
            // 
            Layout_Table.ColumnCount = 1;
            Layout_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Layout_Table.Controls.Add(Buttons_FlowPanel, 0, 3);
            Layout_Table.Controls.Add(Prompt_Label, 0, 0);
            Layout_Table.Controls.Add(ShowEmpties_CheckBox, 0, 2);
            Layout_Table.Controls.Add(View_Tabs, 0, 1);
            Layout_Table.Dock = DockStyle.Fill;
            Layout_Table.Location = new Point(0, 0);
            Layout_Table.Name = "Layout_Table";
            Layout_Table.Padding = new Padding(4);
            Layout_Table.RowCount = 4;
            Layout_Table.RowStyles.Add(new RowStyle());
            Layout_Table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            Layout_Table.RowStyles.Add(new RowStyle());
            Layout_Table.RowStyles.Add(new RowStyle());
            Layout_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            Layout_Table.Size = new Size(501, 420);
            Layout_Table.TabIndex = 0;
            // 
            // Buttons_FlowPanel
            // 
            Buttons_FlowPanel.AutoSize = true;
            Buttons_FlowPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowPanel.Controls.Add(OK_Button);
            Buttons_FlowPanel.Controls.Add(Cancel_Button);
            Buttons_FlowPanel.Dock = DockStyle.Right;
            Buttons_FlowPanel.Location = new Point(342, 377);
            Buttons_FlowPanel.Name = "Buttons_FlowPanel";
            Buttons_FlowPanel.Size = new Size(152, 36);
            Buttons_FlowPanel.TabIndex = 0;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.Location = new Point(3, 3);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(70, 30);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "OK";
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(79, 3);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(70, 30);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // Prompt_Label
            // 
            Prompt_Label.AutoSize = true;
            Prompt_Label.Dock = DockStyle.Left;
            Prompt_Label.Location = new Point(7, 8);
            Prompt_Label.Margin = new Padding(3, 4, 3, 6);
            Prompt_Label.Name = "Prompt_Label";
            Prompt_Label.Size = new Size(124, 13);
            Prompt_Label.TabIndex = 1;
            Prompt_Label.Text = "Choose a folder to import";
            // 
            // ShowEmpties_CheckBox
            // 
            ShowEmpties_CheckBox.AutoSize = true;
            ShowEmpties_CheckBox.Checked = true;
            ShowEmpties_CheckBox.CheckState = CheckState.Checked;
            ShowEmpties_CheckBox.Location = new Point(7, 350);
            ShowEmpties_CheckBox.Name = "ShowEmpties_CheckBox";
            ShowEmpties_CheckBox.Padding = new Padding(4, 4, 0, 0);
            ShowEmpties_CheckBox.Size = new Size(122, 21);
            ShowEmpties_CheckBox.TabIndex = 3;
            ShowEmpties_CheckBox.Text = "Show empty folders";
            ShowEmpties_CheckBox.UseVisualStyleBackColor = true;
            ShowEmpties_CheckBox.Visible = false;
            ShowEmpties_CheckBox.CheckedChanged += ShowEmpties_CheckBox_CheckedChanged;
            // 
            // View_Tabs
            // 
            View_Tabs.Controls.Add(Tree_Tab);
            View_Tabs.Controls.Add(List_Tab);
            View_Tabs.Dock = DockStyle.Fill;
            View_Tabs.Location = new Point(7, 30);
            View_Tabs.Name = "View_Tabs";
            View_Tabs.SelectedIndex = 0;
            View_Tabs.Size = new Size(487, 314);
            View_Tabs.TabIndex = 5;
            View_Tabs.Selecting += View_Tabs_Selecting;
            // 
            // Tree_Tab
            // 
            Tree_Tab.Controls.Add(Folder_Tree);
            Tree_Tab.Location = new Point(4, 22);
            Tree_Tab.Name = "Tree_Tab";
            Tree_Tab.Padding = new Padding(3);
            Tree_Tab.Size = new Size(479, 288);
            Tree_Tab.TabIndex = 0;
            Tree_Tab.Text = "Tree view";
            Tree_Tab.UseVisualStyleBackColor = true;
            // 
            // Folder_Tree
            // 
            Folder_Tree.Dock = DockStyle.Fill;
            Folder_Tree.Location = new Point(3, 3);
            Folder_Tree.Margin = new Padding(0);
            Folder_Tree.Name = "Folder_Tree";
            Folder_Tree.Size = new Size(473, 282);
            Folder_Tree.TabIndex = 5;
            Folder_Tree.AfterSelect += Folder_Tree_AfterSelect;
            Folder_Tree.DoubleClick += Folder_Tree_DoubleClick;
            // 
            // List_Tab
            // 
            List_Tab.Controls.Add(Folder_ListView);
            List_Tab.Location = new Point(4, 22);
            List_Tab.Name = "List_Tab";
            List_Tab.Padding = new Padding(3);
            List_Tab.Size = new Size(479, 288);
            List_Tab.TabIndex = 1;
            List_Tab.Text = "Flat view";
            List_Tab.UseVisualStyleBackColor = true;
            // 
            // Folder_ListView
            // 
            Folder_ListView.Dock = DockStyle.Fill;
            Folder_ListView.Location = new Point(3, 3);
            Folder_ListView.Name = "Folder_ListView";
            Folder_ListView.Size = new Size(473, 282);
            Folder_ListView.TabIndex = 0;
            Folder_ListView.UseCompatibleStateImageBehavior = false;
            Folder_ListView.ColumnClick += Folder_ListView_ColumnClick;
            Folder_ListView.SelectedIndexChanged += Folder_ListView_SelectedIndexChanged;
            Folder_ListView.DoubleClick += Folder_ListView_DoubleClick;
            // 
            // ChooseSubfolder_Dialog
            // 
            AcceptButton = OK_Button;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = Cancel_Button;
            ClientSize = new Size(501, 420);
            Controls.Add(Layout_Table);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(300, 380);
            Name = "ChooseSubfolder_Dialog";
            Text = "Choose a folder to import";
            FormClosing += ChooseSubfolder_Dialog_FormClosing;
            Shown += ChooseSubfolder_Dialog_Shown;
            Layout_Table.ResumeLayout(false);
            Layout_Table.PerformLayout();
            Buttons_FlowPanel.ResumeLayout(false);
            Buttons_FlowPanel.PerformLayout();
            View_Tabs.ResumeLayout(false);
            Tree_Tab.ResumeLayout(false);
            List_Tab.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel Layout_Table;
        private FlowLayoutPanel Buttons_FlowPanel;
        private Button OK_Button;
        private Button Cancel_Button;
        private Label Prompt_Label;
        private CheckBox ShowEmpties_CheckBox;
        private TabControl View_Tabs;
        private TabPage Tree_Tab;
        private TreeView Folder_Tree;
        private TabPage List_Tab;
        private ListView Folder_ListView;
    }
}
