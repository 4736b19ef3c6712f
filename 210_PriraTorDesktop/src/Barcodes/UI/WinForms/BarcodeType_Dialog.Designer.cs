namespace PriraTor.Desktop.Barcodes.UI.WinForms;

internal partial class BarcodeType_Dialog
{
    private System.ComponentModel.IContainer components;
    private TableLayoutPanel Form_TableLayoutPanel;
    private RadioButton SpecifyTypes_RadioButton;
    private RadioButton Unknown_RadioButton;
    private RadioButton NoneSeparatorPages_RadioButton;
    private RadioButton None_RadioButton;
    private RadioButton NoneFixedPageCount_RadioButton;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private Button OK_Button;
    private Button Cancel_Button;
    private GroupBox BarcodeTypes_GroupBox;
    private TableLayoutPanel BarcodeTypes_TableLayoutPanel;
    private ToolTip Common_ToolTip;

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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BarcodeType_Dialog));
        Form_TableLayoutPanel = new TableLayoutPanel();
        SpecifyTypes_RadioButton = new RadioButton();
        Unknown_RadioButton = new RadioButton();
        NoneSeparatorPages_RadioButton = new RadioButton();
        None_RadioButton = new RadioButton();
        NoneFixedPageCount_RadioButton = new RadioButton();
        Buttons_FlowLayoutPanel = new FlowLayoutPanel();
        Cancel_Button = new Button();
        OK_Button = new Button();
        BarcodeTypes_GroupBox = new GroupBox();
        BarcodeTypes_TableLayoutPanel = new TableLayoutPanel();
        Common_ToolTip = new ToolTip(components);
        Form_TableLayoutPanel.SuspendLayout();
        Buttons_FlowLayoutPanel.SuspendLayout();
        BarcodeTypes_GroupBox.SuspendLayout();
        SuspendLayout();
        // 
        // Form_TableLayoutPanel
        // 
        Form_TableLayoutPanel.AutoSize = true;
        Form_TableLayoutPanel.ColumnCount = 1;
        Form_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        Form_TableLayoutPanel.Controls.Add(SpecifyTypes_RadioButton, 0, 4);
        Form_TableLayoutPanel.Controls.Add(Unknown_RadioButton, 0, 3);
        Form_TableLayoutPanel.Controls.Add(NoneSeparatorPages_RadioButton, 0, 2);
        Form_TableLayoutPanel.Controls.Add(None_RadioButton, 0, 0);
        Form_TableLayoutPanel.Controls.Add(NoneFixedPageCount_RadioButton, 0, 1);
        Form_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 6);
        Form_TableLayoutPanel.Controls.Add(BarcodeTypes_GroupBox, 0, 5);
        Form_TableLayoutPanel.Dock = DockStyle.Fill;
        Form_TableLayoutPanel.Location = new Point(0, 0);
        Form_TableLayoutPanel.Name = "Form_TableLayoutPanel";
        Form_TableLayoutPanel.RowCount = 7;
        Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Form_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        Form_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Form_TableLayoutPanel.Size = new Size(248, 227);
        Form_TableLayoutPanel.TabIndex = 0;
        // 
        // SpecifyTypes_RadioButton
        // 
        SpecifyTypes_RadioButton.AutoSize = true;
        SpecifyTypes_RadioButton.Location = new Point(3, 79);
        SpecifyTypes_RadioButton.Margin = new Padding(3, 1, 3, 1);
        SpecifyTypes_RadioButton.Name = "SpecifyTypes_RadioButton";
        SpecifyTypes_RadioButton.Size = new Size(223, 17);
        SpecifyTypes_RadioButton.TabIndex = 4;
        SpecifyTypes_RadioButton.TabStop = true;
        SpecifyTypes_RadioButton.Text = "Specify barcode types to search for below";
        Common_ToolTip.SetToolTip(SpecifyTypes_RadioButton, "Limit the types of barcodes that are searched for");
        SpecifyTypes_RadioButton.UseVisualStyleBackColor = true;
        SpecifyTypes_RadioButton.CheckedChanged += BarcodeType_RadioButton_CheckedChanged;
        // 
        // Unknown_RadioButton
        // 
        Unknown_RadioButton.AutoSize = true;
        Unknown_RadioButton.Location = new Point(3, 60);
        Unknown_RadioButton.Margin = new Padding(3, 1, 3, 1);
        Unknown_RadioButton.Name = "Unknown_RadioButton";
        Unknown_RadioButton.Size = new Size(210, 17);
        Unknown_RadioButton.TabIndex = 3;
        Unknown_RadioButton.TabStop = true;
        Unknown_RadioButton.Text = "Unknown (search for all barcode types)";
        Common_ToolTip.SetToolTip(Unknown_RadioButton, "Search for any available barcode type");
        Unknown_RadioButton.UseVisualStyleBackColor = true;
        Unknown_RadioButton.CheckedChanged += BarcodeType_RadioButton_CheckedChanged;
        // 
        // NoneSeparatorPages_RadioButton
        // 
        NoneSeparatorPages_RadioButton.AutoSize = true;
        NoneSeparatorPages_RadioButton.Location = new Point(3, 41);
        NoneSeparatorPages_RadioButton.Margin = new Padding(3, 1, 3, 1);
        NoneSeparatorPages_RadioButton.Name = "NoneSeparatorPages_RadioButton";
        NoneSeparatorPages_RadioButton.Size = new Size(145, 17);
        NoneSeparatorPages_RadioButton.TabIndex = 2;
        NoneSeparatorPages_RadioButton.TabStop = true;
        NoneSeparatorPages_RadioButton.Text = "(none) - Separator pages";
        Common_ToolTip.SetToolTip(NoneSeparatorPages_RadioButton, "Do not search for barcodes documents use separator pages");
        NoneSeparatorPages_RadioButton.UseVisualStyleBackColor = true;
        NoneSeparatorPages_RadioButton.CheckedChanged += BarcodeType_RadioButton_CheckedChanged;
        // 
        // None_RadioButton
        // 
        None_RadioButton.AutoSize = true;
        None_RadioButton.Location = new Point(3, 3);
        None_RadioButton.Margin = new Padding(3, 3, 3, 1);
        None_RadioButton.Name = "None_RadioButton";
        None_RadioButton.Size = new Size(55, 17);
        None_RadioButton.TabIndex = 0;
        None_RadioButton.TabStop = true;
        None_RadioButton.Text = "(none)";
        Common_ToolTip.SetToolTip(None_RadioButton, "Do not search for barcodes");
        None_RadioButton.UseVisualStyleBackColor = true;
        None_RadioButton.CheckedChanged += BarcodeType_RadioButton_CheckedChanged;
        // 
        // NoneFixedPageCount_RadioButton
        // 
        NoneFixedPageCount_RadioButton.AutoSize = true;
        NoneFixedPageCount_RadioButton.Location = new Point(3, 22);
        NoneFixedPageCount_RadioButton.Margin = new Padding(3, 1, 3, 1);
        NoneFixedPageCount_RadioButton.Name = "NoneFixedPageCount_RadioButton";
        NoneFixedPageCount_RadioButton.Size = new Size(146, 17);
        NoneFixedPageCount_RadioButton.TabIndex = 1;
        NoneFixedPageCount_RadioButton.TabStop = true;
        NoneFixedPageCount_RadioButton.Text = "(none) - Fixed page count";
        Common_ToolTip.SetToolTip(NoneFixedPageCount_RadioButton, "Do not search for barcodes documents use a fixed page count");
        NoneFixedPageCount_RadioButton.UseVisualStyleBackColor = true;
        NoneFixedPageCount_RadioButton.CheckedChanged += BarcodeType_RadioButton_CheckedChanged;
        // 
        // Buttons_FlowLayoutPanel
        // 
        Buttons_FlowLayoutPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
        Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
        Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new Point(43, 188);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new Size(202, 36);
        Buttons_FlowLayoutPanel.TabIndex = 5;
        // 
        // Cancel_Button
        // 
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = DialogResult.Cancel;
        Cancel_Button.Location = new Point(104, 3);
        Cancel_Button.MinimumSize = new Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new Size(95, 30);
        Cancel_Button.TabIndex = 3;
        Cancel_Button.Text = "&Cancel";
        Common_ToolTip.SetToolTip(Cancel_Button, "Reject the changes and close this dialog");
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // OK_Button
        // 
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new Point(3, 3);
        OK_Button.MinimumSize = new Size(95, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new Size(95, 30);
        OK_Button.TabIndex = 2;
        OK_Button.Text = "&OK";
        Common_ToolTip.SetToolTip(OK_Button, "Accept the changes and close this dialog");
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += OK_Button_Click;
        // 
        // BarcodeTypes_GroupBox
        // 
        BarcodeTypes_GroupBox.AutoSize = true;
        BarcodeTypes_GroupBox.Controls.Add(BarcodeTypes_TableLayoutPanel);
        BarcodeTypes_GroupBox.Dock = DockStyle.Fill;
        BarcodeTypes_GroupBox.Location = new Point(3, 97);
        BarcodeTypes_GroupBox.Margin = new Padding(3, 0, 3, 3);
        BarcodeTypes_GroupBox.MaximumSize = new Size(0, 300);
        BarcodeTypes_GroupBox.Name = "BarcodeTypes_GroupBox";
        BarcodeTypes_GroupBox.Size = new Size(242, 85);
        BarcodeTypes_GroupBox.TabIndex = 6;
        BarcodeTypes_GroupBox.TabStop = false;
        // 
        // BarcodeTypes_TableLayoutPanel
        // 
        BarcodeTypes_TableLayoutPanel.AutoScroll = true;
        BarcodeTypes_TableLayoutPanel.AutoSize = true;
        BarcodeTypes_TableLayoutPanel.ColumnCount = 1;
        BarcodeTypes_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        BarcodeTypes_TableLayoutPanel.Dock = DockStyle.Fill;
        BarcodeTypes_TableLayoutPanel.Location = new Point(3, 16);
        BarcodeTypes_TableLayoutPanel.Name = "BarcodeTypes_TableLayoutPanel";
        BarcodeTypes_TableLayoutPanel.RowCount = 1;
        BarcodeTypes_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
        BarcodeTypes_TableLayoutPanel.Size = new Size(236, 66);
        BarcodeTypes_TableLayoutPanel.TabIndex = 0;
        // 
        // BarcodeType_Dialog
        // 
        AcceptButton = OK_Button;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        CancelButton = Cancel_Button;
        ClientSize = new Size(248, 227);
        Controls.Add(Form_TableLayoutPanel);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Icon = (Icon)resources.GetObject("$this.Icon");
        Name = "BarcodeType_Dialog";
        Text = "Select Barcode Search Type";
        Form_TableLayoutPanel.ResumeLayout(false);
        Form_TableLayoutPanel.PerformLayout();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        BarcodeTypes_GroupBox.ResumeLayout(false);
        BarcodeTypes_GroupBox.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
