using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms
{
    internal partial class RunCommandEditor_Form
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button OK_Button;
        private Button Cancel_Button;
        private TableLayoutPanel Main_TableLayoutPanel;
        private TextBox Command_Box;
        private ListBox Placeholders_ListBox;
        private TableLayoutPanel Edit_TableLayoutPanel;
        private FlowLayoutPanel InsertButtons_FlowLayoutPanel;
        private Button InsertFile_Button;
        private Button InsertFolder_Button;
        private Label Help_Label;
        private Button InsertPlaceholder_Button;
        private ToolTip toolTip;
        private Label CommandLine_Label;
        private Label Placeholders_Label;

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
            components = new System.ComponentModel.Container();
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            Cancel_Button = new Button();
            OK_Button = new Button();
            Main_TableLayoutPanel = new TableLayoutPanel();
            Command_Box = new TextBox();
            Placeholders_ListBox = new ListBox();
            Edit_TableLayoutPanel = new TableLayoutPanel();
            InsertButtons_FlowLayoutPanel = new FlowLayoutPanel();
            InsertFile_Button = new Button();
            InsertFolder_Button = new Button();
            Help_Label = new Label();
            InsertPlaceholder_Button = new Button();
            CommandLine_Label = new Label();
            Placeholders_Label = new Label();
            toolTip = new ToolTip(components);
            Buttons_FlowLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            Edit_TableLayoutPanel.SuspendLayout();
            InsertButtons_FlowLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.SetColumnSpan(Buttons_FlowLayoutPanel, 3);
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Dock = DockStyle.Bottom;
            Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new Point(2, 254);
            Buttons_FlowLayoutPanel.Margin = new Padding(2);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new Size(501, 34);
            Buttons_FlowLayoutPanel.TabIndex = 0;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Dock = DockStyle.Fill;
            Cancel_Button.Location = new Point(404, 2);
            Cancel_Button.Margin = new Padding(2);
            Cancel_Button.MinimumSize = new Size(95, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(95, 30);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "Cancel";
            toolTip.SetToolTip(Cancel_Button, "Cancel any changes you have made and close the editor");
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.Dock = DockStyle.Fill;
            OK_Button.Location = new Point(305, 2);
            OK_Button.Margin = new Padding(2);
            OK_Button.MinimumSize = new Size(95, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new Size(95, 30);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "OK";
            toolTip.SetToolTip(OK_Button, "Close the editor window, accepting any changes");
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 3;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 28F));
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            Main_TableLayoutPanel.Controls.Add(Command_Box, 0, 1);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 3);
            Main_TableLayoutPanel.Controls.Add(Placeholders_ListBox, 2, 1);
            Main_TableLayoutPanel.Controls.Add(Edit_TableLayoutPanel, 0, 2);
            Main_TableLayoutPanel.Controls.Add(InsertPlaceholder_Button, 1, 1);
            Main_TableLayoutPanel.Controls.Add(CommandLine_Label, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Placeholders_Label, 2, 0);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new Point(0, 0);
            Main_TableLayoutPanel.Margin = new Padding(2);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 4;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new Size(505, 290);
            Main_TableLayoutPanel.TabIndex = 1;
            // 
            // Command_Box
            // 
            Command_Box.Dock = DockStyle.Fill;
            Command_Box.Location = new Point(3, 18);
            Command_Box.Multiline = true;
            Command_Box.Name = "Command_Box";
            Command_Box.ScrollBars = ScrollBars.Vertical;
            Command_Box.Size = new Size(280, 112);
            Command_Box.TabIndex = 0;
            Command_Box.KeyDown += Command_Box_KeyDown;
            // 
            // Placeholders_ListBox
            // 
            Placeholders_ListBox.Dock = DockStyle.Fill;
            Placeholders_ListBox.FormattingEnabled = true;
            Placeholders_ListBox.HorizontalScrollbar = true;
            Placeholders_ListBox.ItemHeight = 15;
            Placeholders_ListBox.Location = new Point(317, 18);
            Placeholders_ListBox.Name = "Placeholders_ListBox";
            Main_TableLayoutPanel.SetRowSpan(Placeholders_ListBox, 2);
            Placeholders_ListBox.Size = new Size(185, 230);
            Placeholders_ListBox.TabIndex = 1;
            toolTip.SetToolTip(Placeholders_ListBox, "These placeholders can be substituted into your command line when you run the job");
            Placeholders_ListBox.DoubleClick += InsertSelectedPlaceholder;
            // 
            // Edit_TableLayoutPanel
            // 
            Edit_TableLayoutPanel.AutoSize = true;
            Edit_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Edit_TableLayoutPanel.ColumnCount = 1;
            Edit_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            Edit_TableLayoutPanel.Controls.Add(InsertButtons_FlowLayoutPanel, 0, 0);
            Edit_TableLayoutPanel.Controls.Add(Help_Label, 0, 1);
            Edit_TableLayoutPanel.Dock = DockStyle.Left;
            Edit_TableLayoutPanel.Location = new Point(3, 136);
            Edit_TableLayoutPanel.Name = "Edit_TableLayoutPanel";
            Edit_TableLayoutPanel.RowCount = 3;
            Edit_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Edit_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Edit_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            Edit_TableLayoutPanel.Size = new Size(280, 112);
            Edit_TableLayoutPanel.TabIndex = 2;
            // 
            // InsertButtons_FlowLayoutPanel
            // 
            InsertButtons_FlowLayoutPanel.AutoSize = true;
            InsertButtons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            InsertButtons_FlowLayoutPanel.Controls.Add(InsertFile_Button);
            InsertButtons_FlowLayoutPanel.Controls.Add(InsertFolder_Button);
            InsertButtons_FlowLayoutPanel.Dock = DockStyle.Fill;
            InsertButtons_FlowLayoutPanel.Location = new Point(3, 3);
            InsertButtons_FlowLayoutPanel.Name = "InsertButtons_FlowLayoutPanel";
            InsertButtons_FlowLayoutPanel.Padding = new Padding(23, 7, 7, 7);
            InsertButtons_FlowLayoutPanel.Size = new Size(274, 50);
            InsertButtons_FlowLayoutPanel.TabIndex = 0;
            InsertButtons_FlowLayoutPanel.WrapContents = false;
            // 
            // InsertFile_Button
            // 
            InsertFile_Button.AutoSize = true;
            InsertFile_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            InsertFile_Button.Dock = DockStyle.Fill;
            InsertFile_Button.Location = new Point(26, 10);
            InsertFile_Button.MinimumSize = new Size(95, 30);
            InsertFile_Button.Name = "InsertFile_Button";
            InsertFile_Button.Size = new Size(110, 30);
            InsertFile_Button.TabIndex = 0;
            InsertFile_Button.Text = "Insert file name...";
            toolTip.SetToolTip(InsertFile_Button, "Browse for a filename, which will be inserted at the cursor position");
            InsertFile_Button.UseVisualStyleBackColor = true;
            InsertFile_Button.Click += InsertFile_Button_Click;
            // 
            // InsertFolder_Button
            // 
            InsertFolder_Button.AutoSize = true;
            InsertFolder_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            InsertFolder_Button.Dock = DockStyle.Fill;
            InsertFolder_Button.Location = new Point(142, 10);
            InsertFolder_Button.MinimumSize = new Size(95, 30);
            InsertFolder_Button.Name = "InsertFolder_Button";
            InsertFolder_Button.Size = new Size(125, 30);
            InsertFolder_Button.TabIndex = 1;
            InsertFolder_Button.Text = "Insert folder name...";
            toolTip.SetToolTip(InsertFolder_Button, "Browse for a folder name, which will be inserted at the cursor position");
            InsertFolder_Button.UseVisualStyleBackColor = true;
            InsertFolder_Button.Click += InsertFolder_Button_Click;
            // 
            // Help_Label
            // 
            Help_Label.AutoSize = true;
            Help_Label.Dock = DockStyle.Fill;
            Help_Label.Location = new Point(3, 56);
            Help_Label.MaximumSize = new Size(275, 0);
            Help_Label.Name = "Help_Label";
            Help_Label.Size = new Size(274, 45);
            Help_Label.TabIndex = 1;
            Help_Label.Text = "Edit the command line. You can insert placeholders from the list, and file or folder paths using the buttons above.";
            // 
            // InsertPlaceholder_Button
            // 
            InsertPlaceholder_Button.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            InsertPlaceholder_Button.Location = new Point(289, 56);
            InsertPlaceholder_Button.Name = "InsertPlaceholder_Button";
            InsertPlaceholder_Button.Size = new Size(22, 35);
            InsertPlaceholder_Button.TabIndex = 3;
            InsertPlaceholder_Button.Text = "<";
            InsertPlaceholder_Button.UseVisualStyleBackColor = true;
            InsertPlaceholder_Button.Click += InsertSelectedPlaceholder;
            // 
            // CommandLine_Label
            // 
            CommandLine_Label.AutoSize = true;
            CommandLine_Label.Location = new Point(3, 0);
            CommandLine_Label.Name = "CommandLine_Label";
            CommandLine_Label.Size = new Size(88, 15);
            CommandLine_Label.TabIndex = 4;
            CommandLine_Label.Text = "Command line";
            // 
            // Placeholders_Label
            // 
            Placeholders_Label.AutoSize = true;
            Placeholders_Label.Location = new Point(317, 0);
            Placeholders_Label.Name = "Placeholders_Label";
            Placeholders_Label.Size = new Size(79, 15);
            Placeholders_Label.TabIndex = 5;
            Placeholders_Label.Text = "Placeholders";
            // 
            // RunCommandEditor_Form
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = Cancel_Button;
            ClientSize = new Size(505, 290);
            Controls.Add(Main_TableLayoutPanel);
            Font = new Font("Microsoft Sans Serif", 9F);
            Margin = new Padding(2);
            MinimumSize = new Size(521, 328);
            Name = "RunCommandEditor_Form";
            Text = "Run Command Editor";
            Load += RunCommandEditor_Form_Load;
            Shown += RunCommandEditor_Form_Shown;
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Edit_TableLayoutPanel.ResumeLayout(false);
            Edit_TableLayoutPanel.PerformLayout();
            InsertButtons_FlowLayoutPanel.ResumeLayout(false);
            InsertButtons_FlowLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
