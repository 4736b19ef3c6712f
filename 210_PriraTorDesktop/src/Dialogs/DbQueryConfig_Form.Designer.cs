using PriraTor.Configuration.Models;
using PriraTor.Desktop.UI.Wpf.DataSourceConnectionEditor;

namespace PriraTor.Desktop.Dialogs;

partial class DbQueryConfig_Form
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox ConnectionDetails_GroupBox;
    private System.Windows.Forms.Button EditLookups_Button;
    private System.Windows.Forms.GroupBox SQLStatement_GroupBox;
    private System.Windows.Forms.Button Test_Button;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.Button Print_Button;
    private System.Windows.Forms.TextBox SQLStatement_TextBox;
    private System.Windows.Forms.DataGridView Results_DataGridView;
    private System.Windows.Forms.ToolTip Form_ToolTips;
    private System.Windows.Forms.TextBox SQLResults_TextBox;
    private System.Windows.Forms.TableLayoutPanel ConnectionDetails_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.TableLayoutPanel SQLStatement_TableLayoutPanel;
    private System.Windows.Forms.Integration.ElementHost DataSourceConnectionEditor_ElementHost;
    private DataSourceConnectionEditorView DataSourceConnectionEditor_View;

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DbQueryConfig_Form));
        ConnectionDetails_GroupBox = new System.Windows.Forms.GroupBox();
        ConnectionDetails_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        EditLookups_Button = new System.Windows.Forms.Button();
        SQLStatement_GroupBox = new System.Windows.Forms.GroupBox();
        SQLStatement_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        SQLStatement_TextBox = new System.Windows.Forms.TextBox();
        SQLResults_TextBox = new System.Windows.Forms.TextBox();
        Results_DataGridView = new System.Windows.Forms.DataGridView();
        Test_Button = new System.Windows.Forms.Button();
        Cancel_Button = new System.Windows.Forms.Button();
        OK_Button = new System.Windows.Forms.Button();
        Print_Button = new System.Windows.Forms.Button();
        Form_ToolTips = new System.Windows.Forms.ToolTip(components);
        flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
        Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        DataSourceConnectionEditor_ElementHost = new System.Windows.Forms.Integration.ElementHost();
        DataSourceConnectionEditor_View = new DataSourceConnectionEditorView();
        ConnectionDetails_GroupBox.SuspendLayout();
        ConnectionDetails_TableLayoutPanel.SuspendLayout();
        SQLStatement_GroupBox.SuspendLayout();
        SQLStatement_TableLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)Results_DataGridView).BeginInit();
        flowLayoutPanel1.SuspendLayout();
        flowLayoutPanel2.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        //
        // ConnectionDetails_GroupBox
        //
        ConnectionDetails_GroupBox.AutoSize = true;
        ConnectionDetails_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(ConnectionDetails_GroupBox, 2);
        ConnectionDetails_GroupBox.Controls.Add(ConnectionDetails_TableLayoutPanel);
        ConnectionDetails_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        ConnectionDetails_GroupBox.Location = new System.Drawing.Point(3, 3);
        ConnectionDetails_GroupBox.Name = "ConnectionDetails_GroupBox";
        ConnectionDetails_GroupBox.Size = new System.Drawing.Size(657, 226);
        ConnectionDetails_GroupBox.TabIndex = 0;
        ConnectionDetails_GroupBox.TabStop = false;
        ConnectionDetails_GroupBox.Text = "Connection Details";
        //
        // ConnectionDetails_TableLayoutPanel
        //
        ConnectionDetails_TableLayoutPanel.AutoSize = true;
        ConnectionDetails_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        ConnectionDetails_TableLayoutPanel.ColumnCount = 2;
        ConnectionDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        ConnectionDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        ConnectionDetails_TableLayoutPanel.Controls.Add(DataSourceConnectionEditor_ElementHost, 0, 0);
        ConnectionDetails_TableLayoutPanel.Controls.Add(EditLookups_Button, 1, 0);
        ConnectionDetails_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        ConnectionDetails_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
        ConnectionDetails_TableLayoutPanel.Name = "ConnectionDetails_TableLayoutPanel";
        ConnectionDetails_TableLayoutPanel.RowCount = 1;
        ConnectionDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        ConnectionDetails_TableLayoutPanel.Size = new System.Drawing.Size(651, 206);
        ConnectionDetails_TableLayoutPanel.TabIndex = 10;
        //
        // EditLookups_Button
        //
        EditLookups_Button.AutoSize = true;
        EditLookups_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        EditLookups_Button.Enabled = false;
        EditLookups_Button.Location = new System.Drawing.Point(409, 3);
        EditLookups_Button.MinimumSize = new System.Drawing.Size(95, 30);
        EditLookups_Button.Name = "EditLookups_Button";
        EditLookups_Button.Size = new System.Drawing.Size(95, 30);
        EditLookups_Button.TabIndex = 7;
        EditLookups_Button.Text = "Edit Lookups";
        Form_ToolTips.SetToolTip(EditLookups_Button, "Setup and edit lookups");
        EditLookups_Button.UseVisualStyleBackColor = true;
        EditLookups_Button.Click += new System.EventHandler(EditLookups_Button_Click);
        //
        // SQLStatement_GroupBox
        //
        SQLStatement_GroupBox.AutoSize = true;
        SQLStatement_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.SetColumnSpan(SQLStatement_GroupBox, 2);
        SQLStatement_GroupBox.Controls.Add(SQLStatement_TableLayoutPanel);
        SQLStatement_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        SQLStatement_GroupBox.Location = new System.Drawing.Point(3, 235);
        SQLStatement_GroupBox.Name = "SQLStatement_GroupBox";
        SQLStatement_GroupBox.Size = new System.Drawing.Size(657, 286);
        SQLStatement_GroupBox.TabIndex = 2;
        SQLStatement_GroupBox.TabStop = false;
        SQLStatement_GroupBox.Text = "SQL Statement";
        //
        // SQLStatement_TableLayoutPanel
        //
        SQLStatement_TableLayoutPanel.AutoSize = true;
        SQLStatement_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        SQLStatement_TableLayoutPanel.ColumnCount = 1;
        SQLStatement_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        SQLStatement_TableLayoutPanel.Controls.Add(SQLStatement_TextBox, 0, 0);
        SQLStatement_TableLayoutPanel.Controls.Add(SQLResults_TextBox, 0, 2);
        SQLStatement_TableLayoutPanel.Controls.Add(Results_DataGridView, 0, 1);
        SQLStatement_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        SQLStatement_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
        SQLStatement_TableLayoutPanel.Name = "SQLStatement_TableLayoutPanel";
        SQLStatement_TableLayoutPanel.RowCount = 3;
        SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        SQLStatement_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        SQLStatement_TableLayoutPanel.Size = new System.Drawing.Size(651, 266);
        SQLStatement_TableLayoutPanel.TabIndex = 2;
        //
        // SQLStatement_TextBox
        //
        SQLStatement_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        SQLStatement_TextBox.Location = new System.Drawing.Point(3, 3);
        SQLStatement_TextBox.Multiline = true;
        SQLStatement_TextBox.Name = "SQLStatement_TextBox";
        SQLStatement_TextBox.Size = new System.Drawing.Size(645, 113);
        SQLStatement_TextBox.TabIndex = 18;
        Form_ToolTips.SetToolTip(SQLStatement_TextBox, "Enter your properly contructed SQL statement here (e.g. select tablename.columnname from tablename)");
        SQLStatement_TextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(SQLStatement_TextBox_KeyDown);
        //
        // SQLResults_TextBox
        //
        SQLResults_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        SQLResults_TextBox.ForeColor = System.Drawing.Color.Blue;
        SQLResults_TextBox.Location = new System.Drawing.Point(3, 242);
        SQLResults_TextBox.Name = "SQLResults_TextBox";
        SQLResults_TextBox.ReadOnly = true;
        SQLResults_TextBox.Size = new System.Drawing.Size(645, 21);
        SQLResults_TextBox.TabIndex = 1;
        //
        // Results_DataGridView
        //
        Results_DataGridView.AllowUserToAddRows = false;
        Results_DataGridView.AllowUserToDeleteRows = false;
        Results_DataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        Results_DataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
        Results_DataGridView.Location = new System.Drawing.Point(3, 122);
        Results_DataGridView.Name = "Results_DataGridView";
        Results_DataGridView.ReadOnly = true;
        Results_DataGridView.RowHeadersVisible = false;
        Results_DataGridView.RowTemplate.Height = 24;
        Results_DataGridView.Size = new System.Drawing.Size(645, 113);
        Results_DataGridView.TabIndex = 19;
        //
        // Test_Button
        //
        Test_Button.AutoSize = true;
        Test_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Test_Button.Location = new System.Drawing.Point(3, 3);
        Test_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Test_Button.Name = "Test_Button";
        Test_Button.Size = new System.Drawing.Size(95, 30);
        Test_Button.TabIndex = 20;
        Test_Button.Text = "Test";
        Form_ToolTips.SetToolTip(Test_Button, "Test the SQL statement and display the results");
        Test_Button.UseVisualStyleBackColor = true;
        Test_Button.Click += new System.EventHandler(Test_Button_Click);
        //
        // Cancel_Button
        //
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Cancel_Button.Location = new System.Drawing.Point(228, 3);
        Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(95, 30);
        Cancel_Button.TabIndex = 0;
        Cancel_Button.Text = "&Cancel";
        Form_ToolTips.SetToolTip(Cancel_Button, "Ignore any settings changes");
        Cancel_Button.UseVisualStyleBackColor = true;
        //
        // OK_Button
        //
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new System.Drawing.Point(127, 3);
        OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new System.Drawing.Size(95, 30);
        OK_Button.TabIndex = 23;
        OK_Button.Text = "&OK";
        Form_ToolTips.SetToolTip(OK_Button, "Accept any settings changes");
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += new System.EventHandler(OK_Button_Click);
        //
        // Print_Button
        //
        Print_Button.AutoSize = true;
        Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Print_Button.Location = new System.Drawing.Point(26, 3);
        Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Print_Button.Name = "Print_Button";
        Print_Button.Size = new System.Drawing.Size(95, 30);
        Print_Button.TabIndex = 22;
        Print_Button.Text = "&Print";
        Form_ToolTips.SetToolTip(Print_Button, "Print this form");
        Print_Button.UseVisualStyleBackColor = true;
        Print_Button.Click += new System.EventHandler(Print_Button_Click);
        //
        // flowLayoutPanel1
        //
        flowLayoutPanel1.AutoSize = true;
        flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        flowLayoutPanel1.Controls.Add(Test_Button);
        flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        flowLayoutPanel1.Location = new System.Drawing.Point(3, 527);
        flowLayoutPanel1.Name = "flowLayoutPanel1";
        flowLayoutPanel1.Size = new System.Drawing.Size(325, 36);
        flowLayoutPanel1.TabIndex = 24;
        flowLayoutPanel1.WrapContents = false;
        //
        // flowLayoutPanel2
        //
        flowLayoutPanel2.AutoSize = true;
        flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        flowLayoutPanel2.Controls.Add(Cancel_Button);
        flowLayoutPanel2.Controls.Add(OK_Button);
        flowLayoutPanel2.Controls.Add(Print_Button);
        flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
        flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        flowLayoutPanel2.Location = new System.Drawing.Point(334, 527);
        flowLayoutPanel2.MinimumSize = new System.Drawing.Size(95, 30);
        flowLayoutPanel2.Name = "flowLayoutPanel2";
        flowLayoutPanel2.Size = new System.Drawing.Size(326, 36);
        flowLayoutPanel2.TabIndex = 25;
        flowLayoutPanel2.WrapContents = false;
        //
        // Main_TableLayoutPanel
        //
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        Main_TableLayoutPanel.Controls.Add(ConnectionDetails_GroupBox, 0, 0);
        Main_TableLayoutPanel.Controls.Add(flowLayoutPanel2, 1, 2);
        Main_TableLayoutPanel.Controls.Add(flowLayoutPanel1, 0, 2);
        Main_TableLayoutPanel.Controls.Add(SQLStatement_GroupBox, 0, 1);
        Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(663, 566);
        Main_TableLayoutPanel.TabIndex = 26;
        //
        // DataSourceConnectionEditor_ElementHost
        //
        DataSourceConnectionEditor_ElementHost.Dock = System.Windows.Forms.DockStyle.Fill;
        DataSourceConnectionEditor_ElementHost.Location = new System.Drawing.Point(3, 3);
        DataSourceConnectionEditor_ElementHost.MaximumSize = new System.Drawing.Size(400, 200);
        DataSourceConnectionEditor_ElementHost.MinimumSize = new System.Drawing.Size(0, 200);
        DataSourceConnectionEditor_ElementHost.Name = "DataSourceConnectionEditor_ElementHost";
        DataSourceConnectionEditor_ElementHost.Size = new System.Drawing.Size(400, 200);
        DataSourceConnectionEditor_ElementHost.TabIndex = 8;
        DataSourceConnectionEditor_ElementHost.Child = DataSourceConnectionEditor_View;
        //
        // DbQueryConfig_Form
        //
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        ClientSize = new System.Drawing.Size(663, 566);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MinimumSize = new System.Drawing.Size(679, 604);
        Name = "DbQueryConfig_Form";
        Text = "KFI ODBC Settings";
        ConnectionDetails_GroupBox.ResumeLayout(false);
        ConnectionDetails_GroupBox.PerformLayout();
        ConnectionDetails_TableLayoutPanel.ResumeLayout(false);
        ConnectionDetails_TableLayoutPanel.PerformLayout();
        SQLStatement_GroupBox.ResumeLayout(false);
        SQLStatement_GroupBox.PerformLayout();
        SQLStatement_TableLayoutPanel.ResumeLayout(false);
        SQLStatement_TableLayoutPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)Results_DataGridView).EndInit();
        flowLayoutPanel1.ResumeLayout(false);
        flowLayoutPanel1.PerformLayout();
        flowLayoutPanel2.ResumeLayout(false);
        flowLayoutPanel2.PerformLayout();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    internal class DbQueryConfig
    {
        public DataSourceConnectionSettings DataSource { get; set; }

        public string Query { get; set; }
    }
}
