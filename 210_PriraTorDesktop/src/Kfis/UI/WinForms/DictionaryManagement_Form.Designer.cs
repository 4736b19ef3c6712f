namespace PriraTor.Desktop.Kfis.UI.WinForms;

partial class DictionaryManagement_Form
{
    private System.ComponentModel.IContainer components = null!;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayout = null!;
    private System.Windows.Forms.Button Import_Button = null!;
    private System.Windows.Forms.FlowLayoutPanel Button_FlowLayout = null!;
    private System.Windows.Forms.Button Close_Button = null!;
    private System.Windows.Forms.Button Export_Button = null!;
    private System.Windows.Forms.ListBox Dictionary_ListBox = null!;
    private System.Windows.Forms.ToolTip Main_ToolTip = null!;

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
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(DictionaryManagement_Form));
        Main_TableLayout = new System.Windows.Forms.TableLayoutPanel();
        Button_FlowLayout = new System.Windows.Forms.FlowLayoutPanel();
        Close_Button = new System.Windows.Forms.Button();
        Import_Button = new System.Windows.Forms.Button();
        Export_Button = new System.Windows.Forms.Button();
        Dictionary_ListBox = new System.Windows.Forms.ListBox();
        Main_ToolTip = new System.Windows.Forms.ToolTip(components);
        Main_TableLayout.SuspendLayout();
        Button_FlowLayout.SuspendLayout();
        SuspendLayout();
        //
        // Main_TableLayout
        //
        Main_TableLayout.ColumnCount = 1;
        Main_TableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        Main_TableLayout.Controls.Add(Button_FlowLayout, 0, 1);
        Main_TableLayout.Controls.Add(Dictionary_ListBox, 0, 0);
        Main_TableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_TableLayout.Location = new System.Drawing.Point(0, 0);
        Main_TableLayout.Name = "Main_TableLayout";
        Main_TableLayout.RowCount = 2;
        Main_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        Main_TableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayout.Size = new System.Drawing.Size(435, 311);
        Main_TableLayout.TabIndex = 0;
        //
        // Button_FlowLayout
        //
        Button_FlowLayout.AutoSize = true;
        Button_FlowLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Button_FlowLayout.Controls.Add(Close_Button);
        Button_FlowLayout.Controls.Add(Import_Button);
        Button_FlowLayout.Controls.Add(Export_Button);
        Button_FlowLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        Button_FlowLayout.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        Button_FlowLayout.Location = new System.Drawing.Point(3, 272);
        Button_FlowLayout.Name = "Button_FlowLayout";
        Button_FlowLayout.Size = new System.Drawing.Size(429, 36);
        Button_FlowLayout.TabIndex = 3;
        //
        // Close_Button
        //
        Close_Button.AutoSize = true;
        Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Close_Button.Location = new System.Drawing.Point(331, 3);
        Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Close_Button.Name = "Close_Button";
        Close_Button.Size = new System.Drawing.Size(95, 30);
        Close_Button.TabIndex = 2;
        Close_Button.Text = "&Close";
        Main_ToolTip.SetToolTip(Close_Button, "Close the form");
        Close_Button.UseVisualStyleBackColor = true;
        Close_Button.Click += Close_Button_Click;
        //
        // Import_Button
        //
        Import_Button.AutoSize = true;
        Import_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Import_Button.Location = new System.Drawing.Point(230, 3);
        Import_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Import_Button.Name = "Import_Button";
        Import_Button.Size = new System.Drawing.Size(95, 30);
        Import_Button.TabIndex = 0;
        Import_Button.Text = "&Import";
        Main_ToolTip.SetToolTip(Import_Button, "Import a text file to replace the selected dictionary");
        Import_Button.UseVisualStyleBackColor = true;
        Import_Button.Click += Import_Button_Click;
        //
        // Export_Button
        //
        Export_Button.AutoSize = true;
        Export_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Export_Button.Location = new System.Drawing.Point(129, 3);
        Export_Button.MinimumSize = new System.Drawing.Size(95, 30);
        Export_Button.Name = "Export_Button";
        Export_Button.Size = new System.Drawing.Size(95, 30);
        Export_Button.TabIndex = 1;
        Export_Button.Text = "&Export";
        Main_ToolTip.SetToolTip(Export_Button, "Export the selected dictionary to a text file");
        Export_Button.UseVisualStyleBackColor = true;
        Export_Button.Click += Export_Button_Click;
        //
        // Dictionary_ListBox
        //
        Dictionary_ListBox.Dock = System.Windows.Forms.DockStyle.Fill;
        Dictionary_ListBox.FormattingEnabled = true;
        Dictionary_ListBox.Location = new System.Drawing.Point(3, 3);
        Dictionary_ListBox.Name = "Dictionary_ListBox";
        Dictionary_ListBox.Size = new System.Drawing.Size(429, 263);
        Dictionary_ListBox.TabIndex = 4;
        Main_ToolTip.SetToolTip(Dictionary_ListBox, "Select a dictionary to import/export");
        Dictionary_ListBox.SelectedValueChanged += Dictionary_ListBox_SelectedValueChanged;
        //
        // DictionaryManagement_Form
        //
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(435, 311);
        Controls.Add(Main_TableLayout);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        MinimumSize = new System.Drawing.Size(350, 350);
        Name = "DictionaryManagement_Form";
        Text = "DictionaryManagement_Form";
        Main_TableLayout.ResumeLayout(false);
        Main_TableLayout.PerformLayout();
        Button_FlowLayout.ResumeLayout(false);
        Button_FlowLayout.PerformLayout();
        ResumeLayout(false);
    }
}
