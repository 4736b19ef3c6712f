using System.ComponentModel;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

partial class OmrSettings_Form
{
    private IContainer components;
    private GroupBox Grid_GroupBox;
    private DataGridView Zones_DataGridView;
    private GroupBox SettingsInGrid_GroupBox;
    private GroupBox OtherSettings_GroupBox;
    private TableLayoutPanel AdjustOtherZoneSettings_TableLayoutPanel;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private Button Cancel_Button;
    private Button OK_Button;
    private FlowLayoutPanel Settings4_FlowLayoutPanel;
    private FlowLayoutPanel Settings3_FlowLayoutPanel;
    private FlowLayoutPanel Settings2_FlowLayoutPanel;
    private FlowLayoutPanel Settings1_FlowLayoutPanel;
    private Label Questionable_Label;
    private TextBox Questionable_TextBox;
    private Label Border_Label;
    private TextBox Border_TextBox;
    private Label Width_Label;
    private TextBox Width_TextBox;
    private Label Height_Label;
    private TextBox Height_TextBox;
    private Label FillMin_Label;
    private TextBox FillMin_TextBox;
    private Label FillMax_Label;
    private TextBox FillMax_TextBox;
    private Button Apply_Button;
    private CheckBox SetHitFillMin_CheckBox;
    private Label AdjustHitFillMin_Label;
    private TextBox AdjustHitFillMin_TextBox;
    private CheckBox ResetFieldNames_CheckBox;
    private CheckBox SetFieldName_CheckBox;
    private CheckBox SetHitValue_CheckBox;
    private Label HitValue_Label;
    private TextBox HitValue_TextBox;
    private Label MissValue_Label;
    private TextBox MissValue_TextBox;
    private Label NAValue_Label;
    private TextBox NAValue_TextBox;
    private CheckBox UnsetUseOMR_CheckBox;
    private CheckBox SetAutoMove_CheckBox;
    private CheckBox SetLength_CheckBox;
    private CheckBox UnsetAutoMove_CheckBox;
    private ToolTip Main_ToolTip;
    private TableLayoutPanel Main_TableLayoutPanel;
    private TableLayoutPanel AdjustZones_TableLayoutPanel;
    private FlowLayoutPanel Apply_FlowLayoutPanel;
    private FlowLayoutPanel Settings5_FlowLayoutPanel;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
        Grid_GroupBox = new GroupBox();
        Zones_DataGridView = new DataGridView();
        SettingsInGrid_GroupBox = new GroupBox();
        AdjustZones_TableLayoutPanel = new TableLayoutPanel();
        Settings1_FlowLayoutPanel = new FlowLayoutPanel();
        Questionable_Label = new Label();
        Questionable_TextBox = new TextBox();
        Border_Label = new Label();
        Border_TextBox = new TextBox();
        Width_Label = new Label();
        Width_TextBox = new TextBox();
        Apply_FlowLayoutPanel = new FlowLayoutPanel();
        Apply_Button = new Button();
        Settings2_FlowLayoutPanel = new FlowLayoutPanel();
        HitValue_Label = new Label();
        HitValue_TextBox = new TextBox();
        MissValue_Label = new Label();
        MissValue_TextBox = new TextBox();
        NAValue_Label = new Label();
        NAValue_TextBox = new TextBox();
        Settings4_FlowLayoutPanel = new FlowLayoutPanel();
        SetHitFillMin_CheckBox = new CheckBox();
        AdjustHitFillMin_Label = new Label();
        AdjustHitFillMin_TextBox = new TextBox();
        Settings3_FlowLayoutPanel = new FlowLayoutPanel();
        ResetFieldNames_CheckBox = new CheckBox();
        SetFieldName_CheckBox = new CheckBox();
        SetHitValue_CheckBox = new CheckBox();
        Settings5_FlowLayoutPanel = new FlowLayoutPanel();
        Height_Label = new Label();
        Height_TextBox = new TextBox();
        FillMin_Label = new Label();
        FillMin_TextBox = new TextBox();
        FillMax_Label = new Label();
        FillMax_TextBox = new TextBox();
        OtherSettings_GroupBox = new GroupBox();
        AdjustOtherZoneSettings_TableLayoutPanel = new TableLayoutPanel();
        UnsetUseOMR_CheckBox = new CheckBox();
        SetAutoMove_CheckBox = new CheckBox();
        SetLength_CheckBox = new CheckBox();
        UnsetAutoMove_CheckBox = new CheckBox();
        Buttons_FlowLayoutPanel = new FlowLayoutPanel();
        Cancel_Button = new Button();
        OK_Button = new Button();
        Main_ToolTip = new ToolTip(components);
        Main_TableLayoutPanel = new TableLayoutPanel();
        Grid_GroupBox.SuspendLayout();
        ((ISupportInitialize)Zones_DataGridView).BeginInit();
        SettingsInGrid_GroupBox.SuspendLayout();
        AdjustZones_TableLayoutPanel.SuspendLayout();
        Settings1_FlowLayoutPanel.SuspendLayout();
        Apply_FlowLayoutPanel.SuspendLayout();
        Settings2_FlowLayoutPanel.SuspendLayout();
        Settings4_FlowLayoutPanel.SuspendLayout();
        Settings3_FlowLayoutPanel.SuspendLayout();
        Settings5_FlowLayoutPanel.SuspendLayout();
        OtherSettings_GroupBox.SuspendLayout();
        AdjustOtherZoneSettings_TableLayoutPanel.SuspendLayout();
        Buttons_FlowLayoutPanel.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // Grid_GroupBox
        // 
        Grid_GroupBox.AutoSize = true;
        Grid_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Grid_GroupBox.Controls.Add(Zones_DataGridView);
        Grid_GroupBox.Dock = DockStyle.Fill;
        Grid_GroupBox.Location = new Point(3, 3);
        Grid_GroupBox.Name = "Grid_GroupBox";
        Grid_GroupBox.Size = new Size(755, 256);
        Grid_GroupBox.TabIndex = 1;
        Grid_GroupBox.TabStop = false;
        Grid_GroupBox.Text = "Adjust Individual Zones In The Grid By Editing Individual Cells";
        // 
        // Zones_DataGridView
        // 
        Zones_DataGridView.AllowUserToAddRows = false;
        Zones_DataGridView.AllowUserToDeleteRows = false;
        Zones_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        Zones_DataGridView.Dock = DockStyle.Fill;
        Zones_DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
        Zones_DataGridView.Location = new Point(3, 17);
        Zones_DataGridView.Name = "Zones_DataGridView";
        Zones_DataGridView.RowTemplate.Height = 24;
        Zones_DataGridView.Size = new Size(749, 236);
        Zones_DataGridView.TabIndex = 0;
        Zones_DataGridView.CellEndEdit += Zones_DataGridView_CellEndEdit;
        Zones_DataGridView.CellValidating += Zones_DataGridView_CellValidating;
        Zones_DataGridView.SelectionChanged += Zones_DataGridView_SelectionChanged;
        // 
        // SettingsInGrid_GroupBox
        // 
        SettingsInGrid_GroupBox.AutoSize = true;
        SettingsInGrid_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        SettingsInGrid_GroupBox.Controls.Add(AdjustZones_TableLayoutPanel);
        SettingsInGrid_GroupBox.Dock = DockStyle.Fill;
        SettingsInGrid_GroupBox.Location = new Point(3, 265);
        SettingsInGrid_GroupBox.Name = "SettingsInGrid_GroupBox";
        SettingsInGrid_GroupBox.Size = new Size(755, 192);
        SettingsInGrid_GroupBox.TabIndex = 2;
        SettingsInGrid_GroupBox.TabStop = false;
        SettingsInGrid_GroupBox.Text = "Adjust All Zones In The Grid Using Options Below";
        // 
        // AdjustZones_TableLayoutPanel
        // 
        AdjustZones_TableLayoutPanel.AutoSize = true;
        AdjustZones_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        AdjustZones_TableLayoutPanel.ColumnCount = 2;
        AdjustZones_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        AdjustZones_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        AdjustZones_TableLayoutPanel.Controls.Add(Settings1_FlowLayoutPanel, 0, 0);
        AdjustZones_TableLayoutPanel.Controls.Add(Apply_FlowLayoutPanel, 1, 3);
        AdjustZones_TableLayoutPanel.Controls.Add(Settings2_FlowLayoutPanel, 0, 1);
        AdjustZones_TableLayoutPanel.Controls.Add(Settings4_FlowLayoutPanel, 0, 3);
        AdjustZones_TableLayoutPanel.Controls.Add(Settings3_FlowLayoutPanel, 0, 2);
        AdjustZones_TableLayoutPanel.Controls.Add(Settings5_FlowLayoutPanel, 0, 1);
        AdjustZones_TableLayoutPanel.Dock = DockStyle.Fill;
        AdjustZones_TableLayoutPanel.Location = new Point(3, 17);
        AdjustZones_TableLayoutPanel.Name = "AdjustZones_TableLayoutPanel";
        AdjustZones_TableLayoutPanel.RowCount = 5;
        AdjustZones_TableLayoutPanel.RowStyles.Add(new RowStyle());
        AdjustZones_TableLayoutPanel.RowStyles.Add(new RowStyle());
        AdjustZones_TableLayoutPanel.RowStyles.Add(new RowStyle());
        AdjustZones_TableLayoutPanel.RowStyles.Add(new RowStyle());
        AdjustZones_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        AdjustZones_TableLayoutPanel.Size = new Size(749, 172);
        AdjustZones_TableLayoutPanel.TabIndex = 0;
        // 
        // Settings1_FlowLayoutPanel
        // 
        Settings1_FlowLayoutPanel.AutoSize = true;
        Settings1_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        AdjustZones_TableLayoutPanel.SetColumnSpan(Settings1_FlowLayoutPanel, 2);
        Settings1_FlowLayoutPanel.Controls.Add(Questionable_Label);
        Settings1_FlowLayoutPanel.Controls.Add(Questionable_TextBox);
        Settings1_FlowLayoutPanel.Controls.Add(Border_Label);
        Settings1_FlowLayoutPanel.Controls.Add(Border_TextBox);
        Settings1_FlowLayoutPanel.Controls.Add(Width_Label);
        Settings1_FlowLayoutPanel.Controls.Add(Width_TextBox);
        Settings1_FlowLayoutPanel.Dock = DockStyle.Fill;
        Settings1_FlowLayoutPanel.Location = new Point(3, 3);
        Settings1_FlowLayoutPanel.Name = "Settings1_FlowLayoutPanel";
        Settings1_FlowLayoutPanel.Size = new Size(743, 27);
        Settings1_FlowLayoutPanel.TabIndex = 0;
        Settings1_FlowLayoutPanel.WrapContents = false;
        // 
        // Questionable_Label
        // 
        Questionable_Label.Anchor = AnchorStyles.Left;
        Questionable_Label.AutoSize = true;
        Questionable_Label.Location = new Point(3, 6);
        Questionable_Label.Name = "Questionable_Label";
        Questionable_Label.Size = new Size(97, 15);
        Questionable_Label.TabIndex = 0;
        Questionable_Label.Text = "Questionable %:";
        // 
        // Questionable_TextBox
        // 
        Questionable_TextBox.Anchor = AnchorStyles.Left;
        Questionable_TextBox.Location = new Point(106, 3);
        Questionable_TextBox.Name = "Questionable_TextBox";
        Questionable_TextBox.Size = new Size(38, 21);
        Questionable_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(Questionable_TextBox, "Enter the questionable % in pixels, or leave blank to skip this setting");
        Questionable_TextBox.KeyPress += Questionable_TextBox_KeyPress;
        // 
        // Border_Label
        // 
        Border_Label.Anchor = AnchorStyles.Left;
        Border_Label.AutoSize = true;
        Border_Label.Location = new Point(150, 6);
        Border_Label.Name = "Border_Label";
        Border_Label.Size = new Size(61, 15);
        Border_Label.TabIndex = 2;
        Border_Label.Text = "Border %:";
        // 
        // Border_TextBox
        // 
        Border_TextBox.Anchor = AnchorStyles.Left;
        Border_TextBox.Location = new Point(217, 3);
        Border_TextBox.Name = "Border_TextBox";
        Border_TextBox.Size = new Size(38, 21);
        Border_TextBox.TabIndex = 3;
        Main_ToolTip.SetToolTip(Border_TextBox, "Enter the border %, or leave blank to skip this setting");
        Border_TextBox.KeyPress += Border_TextBox_KeyPress;
        // 
        // Width_Label
        // 
        Width_Label.Anchor = AnchorStyles.Left;
        Width_Label.AutoSize = true;
        Width_Label.Location = new Point(261, 6);
        Width_Label.Name = "Width_Label";
        Width_Label.Size = new Size(41, 15);
        Width_Label.TabIndex = 4;
        Width_Label.Text = "Width:";
        // 
        // Width_TextBox
        // 
        Width_TextBox.Anchor = AnchorStyles.Left;
        Width_TextBox.Location = new Point(308, 3);
        Width_TextBox.Name = "Width_TextBox";
        Width_TextBox.Size = new Size(38, 21);
        Width_TextBox.TabIndex = 5;
        Main_ToolTip.SetToolTip(Width_TextBox, "Enter the new zone width in pixels, or leave blank to skip this setting");
        Width_TextBox.KeyPress += Width_TextBox_KeyPress;
        // 
        // Apply_FlowLayoutPanel
        // 
        Apply_FlowLayoutPanel.AutoSize = true;
        Apply_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Apply_FlowLayoutPanel.Controls.Add(Apply_Button);
        Apply_FlowLayoutPanel.Dock = DockStyle.Fill;
        Apply_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        Apply_FlowLayoutPanel.Location = new Point(411, 133);
        Apply_FlowLayoutPanel.Name = "Apply_FlowLayoutPanel";
        Apply_FlowLayoutPanel.Size = new Size(335, 36);
        Apply_FlowLayoutPanel.TabIndex = 5;
        Apply_FlowLayoutPanel.WrapContents = false;
        // 
        // Apply_Button
        // 
        Apply_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Apply_Button.AutoSize = true;
        Apply_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Apply_Button.Location = new Point(237, 3);
        Apply_Button.MinimumSize = new Size(95, 30);
        Apply_Button.Name = "Apply_Button";
        Apply_Button.Size = new Size(95, 30);
        Apply_Button.TabIndex = 0;
        Apply_Button.Text = "&Apply";
        Main_ToolTip.SetToolTip(Apply_Button, "Apply seetings to all grid members");
        Apply_Button.UseVisualStyleBackColor = true;
        Apply_Button.Click += Apply_Button_Click;
        // 
        // Settings2_FlowLayoutPanel
        // 
        Settings2_FlowLayoutPanel.AutoSize = true;
        Settings2_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        AdjustZones_TableLayoutPanel.SetColumnSpan(Settings2_FlowLayoutPanel, 2);
        Settings2_FlowLayoutPanel.Controls.Add(HitValue_Label);
        Settings2_FlowLayoutPanel.Controls.Add(HitValue_TextBox);
        Settings2_FlowLayoutPanel.Controls.Add(MissValue_Label);
        Settings2_FlowLayoutPanel.Controls.Add(MissValue_TextBox);
        Settings2_FlowLayoutPanel.Controls.Add(NAValue_Label);
        Settings2_FlowLayoutPanel.Controls.Add(NAValue_TextBox);
        Settings2_FlowLayoutPanel.Dock = DockStyle.Fill;
        Settings2_FlowLayoutPanel.Location = new Point(3, 69);
        Settings2_FlowLayoutPanel.Name = "Settings2_FlowLayoutPanel";
        Settings2_FlowLayoutPanel.Size = new Size(743, 27);
        Settings2_FlowLayoutPanel.TabIndex = 2;
        Settings2_FlowLayoutPanel.WrapContents = false;
        // 
        // HitValue_Label
        // 
        HitValue_Label.Anchor = AnchorStyles.Left;
        HitValue_Label.AutoSize = true;
        HitValue_Label.Location = new Point(3, 6);
        HitValue_Label.Name = "HitValue_Label";
        HitValue_Label.Size = new Size(59, 15);
        HitValue_Label.TabIndex = 0;
        HitValue_Label.Text = "Hit Value:";
        // 
        // HitValue_TextBox
        // 
        HitValue_TextBox.Anchor = AnchorStyles.Left;
        HitValue_TextBox.Location = new Point(68, 3);
        HitValue_TextBox.Name = "HitValue_TextBox";
        HitValue_TextBox.Size = new Size(105, 21);
        HitValue_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(HitValue_TextBox, "Enter the new zone hit values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting");
        // 
        // MissValue_Label
        // 
        MissValue_Label.Anchor = AnchorStyles.Left;
        MissValue_Label.AutoSize = true;
        MissValue_Label.Location = new Point(179, 6);
        MissValue_Label.Name = "MissValue_Label";
        MissValue_Label.Size = new Size(70, 15);
        MissValue_Label.TabIndex = 2;
        MissValue_Label.Text = "Miss Value:";
        // 
        // MissValue_TextBox
        // 
        MissValue_TextBox.Anchor = AnchorStyles.Left;
        MissValue_TextBox.Location = new Point(255, 3);
        MissValue_TextBox.Name = "MissValue_TextBox";
        MissValue_TextBox.Size = new Size(105, 21);
        MissValue_TextBox.TabIndex = 3;
        Main_ToolTip.SetToolTip(MissValue_TextBox, "Enter the new zone miss values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting");
        // 
        // NAValue_Label
        // 
        NAValue_Label.Anchor = AnchorStyles.Left;
        NAValue_Label.AutoSize = true;
        NAValue_Label.Location = new Point(366, 6);
        NAValue_Label.Name = "NAValue_Label";
        NAValue_Label.Size = new Size(63, 15);
        NAValue_Label.TabIndex = 4;
        NAValue_Label.Text = "N/A Value:";
        // 
        // NAValue_TextBox
        // 
        NAValue_TextBox.Anchor = AnchorStyles.Left;
        NAValue_TextBox.Location = new Point(435, 3);
        NAValue_TextBox.Name = "NAValue_TextBox";
        NAValue_TextBox.Size = new Size(105, 21);
        NAValue_TextBox.TabIndex = 5;
        Main_ToolTip.SetToolTip(NAValue_TextBox, "Enter the new zone N/A values, or use ALPHABETS (starts group values at a), or NUMBERS (starts group values at 1), or use ERASE to clear the fields, or leave blank to skip this setting");
        // 
        // Settings4_FlowLayoutPanel
        // 
        Settings4_FlowLayoutPanel.AutoSize = true;
        Settings4_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Settings4_FlowLayoutPanel.Controls.Add(SetHitFillMin_CheckBox);
        Settings4_FlowLayoutPanel.Controls.Add(AdjustHitFillMin_Label);
        Settings4_FlowLayoutPanel.Controls.Add(AdjustHitFillMin_TextBox);
        Settings4_FlowLayoutPanel.Dock = DockStyle.Fill;
        Settings4_FlowLayoutPanel.Location = new Point(3, 133);
        Settings4_FlowLayoutPanel.Name = "Settings4_FlowLayoutPanel";
        Settings4_FlowLayoutPanel.Size = new Size(402, 36);
        Settings4_FlowLayoutPanel.TabIndex = 4;
        Settings4_FlowLayoutPanel.WrapContents = false;
        // 
        // SetHitFillMin_CheckBox
        // 
        SetHitFillMin_CheckBox.Anchor = AnchorStyles.Left;
        SetHitFillMin_CheckBox.AutoSize = true;
        SetHitFillMin_CheckBox.Location = new Point(3, 4);
        SetHitFillMin_CheckBox.Name = "SetHitFillMin_CheckBox";
        SetHitFillMin_CheckBox.Size = new Size(212, 19);
        SetHitFillMin_CheckBox.TabIndex = 1;
        SetHitFillMin_CheckBox.Text = "Set Hit Fill Min % To Current Fill %";
        Main_ToolTip.SetToolTip(SetHitFillMin_CheckBox, "Set Hit Fill Min % To Current Fill %");
        SetHitFillMin_CheckBox.UseVisualStyleBackColor = true;
        // 
        // AdjustHitFillMin_Label
        // 
        AdjustHitFillMin_Label.Anchor = AnchorStyles.Left;
        AdjustHitFillMin_Label.AutoSize = true;
        AdjustHitFillMin_Label.Location = new Point(221, 6);
        AdjustHitFillMin_Label.Name = "AdjustHitFillMin_Label";
        AdjustHitFillMin_Label.Size = new Size(134, 15);
        AdjustHitFillMin_Label.TabIndex = 0;
        AdjustHitFillMin_Label.Text = "Adjust Hit Fill Min % By:";
        // 
        // AdjustHitFillMin_TextBox
        // 
        AdjustHitFillMin_TextBox.Anchor = AnchorStyles.Left;
        AdjustHitFillMin_TextBox.Location = new Point(361, 3);
        AdjustHitFillMin_TextBox.Name = "AdjustHitFillMin_TextBox";
        AdjustHitFillMin_TextBox.Size = new Size(38, 21);
        AdjustHitFillMin_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(AdjustHitFillMin_TextBox, "Increase/decrease the hit fill min % by this amount");
        AdjustHitFillMin_TextBox.KeyPress += AdjustHitFillMin_TextBox_KeyPress;
        // 
        // Settings3_FlowLayoutPanel
        // 
        Settings3_FlowLayoutPanel.AutoSize = true;
        Settings3_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        AdjustZones_TableLayoutPanel.SetColumnSpan(Settings3_FlowLayoutPanel, 2);
        Settings3_FlowLayoutPanel.Controls.Add(ResetFieldNames_CheckBox);
        Settings3_FlowLayoutPanel.Controls.Add(SetFieldName_CheckBox);
        Settings3_FlowLayoutPanel.Controls.Add(SetHitValue_CheckBox);
        Settings3_FlowLayoutPanel.Dock = DockStyle.Fill;
        Settings3_FlowLayoutPanel.Location = new Point(3, 102);
        Settings3_FlowLayoutPanel.Name = "Settings3_FlowLayoutPanel";
        Settings3_FlowLayoutPanel.Size = new Size(743, 25);
        Settings3_FlowLayoutPanel.TabIndex = 3;
        Settings3_FlowLayoutPanel.WrapContents = false;
        // 
        // ResetFieldNames_CheckBox
        // 
        ResetFieldNames_CheckBox.Anchor = AnchorStyles.Left;
        ResetFieldNames_CheckBox.AutoSize = true;
        ResetFieldNames_CheckBox.Location = new Point(3, 3);
        ResetFieldNames_CheckBox.Name = "ResetFieldNames_CheckBox";
        ResetFieldNames_CheckBox.Size = new Size(232, 19);
        ResetFieldNames_CheckBox.TabIndex = 0;
        ResetFieldNames_CheckBox.Text = "Reset Field Names To Field Numbers";
        Main_ToolTip.SetToolTip(ResetFieldNames_CheckBox, "Reset Field Names to Field Numbers");
        ResetFieldNames_CheckBox.UseVisualStyleBackColor = true;
        // 
        // SetFieldName_CheckBox
        // 
        SetFieldName_CheckBox.Anchor = AnchorStyles.Left;
        SetFieldName_CheckBox.AutoSize = true;
        SetFieldName_CheckBox.Location = new Point(241, 3);
        SetFieldName_CheckBox.Name = "SetFieldName_CheckBox";
        SetFieldName_CheckBox.Size = new Size(180, 19);
        SetFieldName_CheckBox.TabIndex = 1;
        SetFieldName_CheckBox.Text = "Set Field Name To Hit Value";
        Main_ToolTip.SetToolTip(SetFieldName_CheckBox, "Set Field Name to Hit Value");
        SetFieldName_CheckBox.UseVisualStyleBackColor = true;
        // 
        // SetHitValue_CheckBox
        // 
        SetHitValue_CheckBox.Anchor = AnchorStyles.Left;
        SetHitValue_CheckBox.AutoSize = true;
        SetHitValue_CheckBox.Location = new Point(427, 3);
        SetHitValue_CheckBox.Name = "SetHitValue_CheckBox";
        SetHitValue_CheckBox.Size = new Size(180, 19);
        SetHitValue_CheckBox.TabIndex = 2;
        SetHitValue_CheckBox.Text = "Set Hit Value To Field Name";
        Main_ToolTip.SetToolTip(SetHitValue_CheckBox, "Set Hit Value To Field Name");
        SetHitValue_CheckBox.UseVisualStyleBackColor = true;
        // 
        // Settings5_FlowLayoutPanel
        // 
        Settings5_FlowLayoutPanel.AutoSize = true;
        Settings5_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        AdjustZones_TableLayoutPanel.SetColumnSpan(Settings5_FlowLayoutPanel, 2);
        Settings5_FlowLayoutPanel.Controls.Add(Height_Label);
        Settings5_FlowLayoutPanel.Controls.Add(Height_TextBox);
        Settings5_FlowLayoutPanel.Controls.Add(FillMin_Label);
        Settings5_FlowLayoutPanel.Controls.Add(FillMin_TextBox);
        Settings5_FlowLayoutPanel.Controls.Add(FillMax_Label);
        Settings5_FlowLayoutPanel.Controls.Add(FillMax_TextBox);
        Settings5_FlowLayoutPanel.Dock = DockStyle.Fill;
        Settings5_FlowLayoutPanel.Location = new Point(3, 36);
        Settings5_FlowLayoutPanel.Name = "Settings5_FlowLayoutPanel";
        Settings5_FlowLayoutPanel.Size = new Size(743, 27);
        Settings5_FlowLayoutPanel.TabIndex = 1;
        // 
        // Height_Label
        // 
        Height_Label.Anchor = AnchorStyles.Left;
        Height_Label.AutoSize = true;
        Height_Label.Location = new Point(3, 6);
        Height_Label.Name = "Height_Label";
        Height_Label.Size = new Size(46, 15);
        Height_Label.TabIndex = 0;
        Height_Label.Text = "Height:";
        // 
        // Height_TextBox
        // 
        Height_TextBox.Anchor = AnchorStyles.Left;
        Height_TextBox.Location = new Point(55, 3);
        Height_TextBox.Name = "Height_TextBox";
        Height_TextBox.Size = new Size(38, 21);
        Height_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(Height_TextBox, "Enter the new zone height in pixels, or leave blank to skip this setting");
        Height_TextBox.KeyPress += Height_TextBox_KeyPress;
        // 
        // FillMin_Label
        // 
        FillMin_Label.Anchor = AnchorStyles.Left;
        FillMin_Label.AutoSize = true;
        FillMin_Label.Location = new Point(99, 6);
        FillMin_Label.Name = "FillMin_Label";
        FillMin_Label.Size = new Size(82, 15);
        FillMin_Label.TabIndex = 2;
        FillMin_Label.Text = "Hit Fill Min %:";
        // 
        // FillMin_TextBox
        // 
        FillMin_TextBox.Anchor = AnchorStyles.Left;
        FillMin_TextBox.Location = new Point(187, 3);
        FillMin_TextBox.Name = "FillMin_TextBox";
        FillMin_TextBox.Size = new Size(38, 21);
        FillMin_TextBox.TabIndex = 3;
        Main_ToolTip.SetToolTip(FillMin_TextBox, "Enter the minimum fill % in pixels, or leave blank to skip this setting");
        FillMin_TextBox.KeyPress += FillMin_TextBox_KeyPress;
        // 
        // FillMax_Label
        // 
        FillMax_Label.Anchor = AnchorStyles.Left;
        FillMax_Label.AutoSize = true;
        FillMax_Label.Location = new Point(231, 6);
        FillMax_Label.Name = "FillMax_Label";
        FillMax_Label.Size = new Size(85, 15);
        FillMax_Label.TabIndex = 4;
        FillMax_Label.Text = "Hit Fill Max %:";
        // 
        // FillMax_TextBox
        // 
        FillMax_TextBox.Location = new Point(322, 3);
        FillMax_TextBox.Name = "FillMax_TextBox";
        FillMax_TextBox.Size = new Size(38, 21);
        FillMax_TextBox.TabIndex = 5;
        Main_ToolTip.SetToolTip(FillMax_TextBox, "Enter the maximum fill % in pixels, or leave blank to skip this setting");
        FillMax_TextBox.KeyPress += FillMax_TextBox_KeyPress;
        // 
        // OtherSettings_GroupBox
        // 
        OtherSettings_GroupBox.AutoSize = true;
        OtherSettings_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        OtherSettings_GroupBox.Controls.Add(AdjustOtherZoneSettings_TableLayoutPanel);
        OtherSettings_GroupBox.Dock = DockStyle.Fill;
        OtherSettings_GroupBox.Location = new Point(3, 463);
        OtherSettings_GroupBox.Name = "OtherSettings_GroupBox";
        OtherSettings_GroupBox.Size = new Size(755, 70);
        OtherSettings_GroupBox.TabIndex = 3;
        OtherSettings_GroupBox.TabStop = false;
        OtherSettings_GroupBox.Text = "Adjust Other Zone Settings Not Shown In The Grid";
        // 
        // AdjustOtherZoneSettings_TableLayoutPanel
        // 
        AdjustOtherZoneSettings_TableLayoutPanel.AutoSize = true;
        AdjustOtherZoneSettings_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        AdjustOtherZoneSettings_TableLayoutPanel.ColumnCount = 2;
        AdjustOtherZoneSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        AdjustOtherZoneSettings_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        AdjustOtherZoneSettings_TableLayoutPanel.Controls.Add(UnsetUseOMR_CheckBox, 0, 0);
        AdjustOtherZoneSettings_TableLayoutPanel.Controls.Add(SetAutoMove_CheckBox, 1, 0);
        AdjustOtherZoneSettings_TableLayoutPanel.Controls.Add(SetLength_CheckBox, 0, 1);
        AdjustOtherZoneSettings_TableLayoutPanel.Controls.Add(UnsetAutoMove_CheckBox, 1, 1);
        AdjustOtherZoneSettings_TableLayoutPanel.Dock = DockStyle.Fill;
        AdjustOtherZoneSettings_TableLayoutPanel.Location = new Point(3, 17);
        AdjustOtherZoneSettings_TableLayoutPanel.Name = "AdjustOtherZoneSettings_TableLayoutPanel";
        AdjustOtherZoneSettings_TableLayoutPanel.RowCount = 2;
        AdjustOtherZoneSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
        AdjustOtherZoneSettings_TableLayoutPanel.RowStyles.Add(new RowStyle());
        AdjustOtherZoneSettings_TableLayoutPanel.Size = new Size(749, 50);
        AdjustOtherZoneSettings_TableLayoutPanel.TabIndex = 0;
        // 
        // UnsetUseOMR_CheckBox
        // 
        UnsetUseOMR_CheckBox.Anchor = AnchorStyles.Left;
        UnsetUseOMR_CheckBox.AutoSize = true;
        UnsetUseOMR_CheckBox.Location = new Point(3, 3);
        UnsetUseOMR_CheckBox.Name = "UnsetUseOMR_CheckBox";
        UnsetUseOMR_CheckBox.Size = new Size(209, 19);
        UnsetUseOMR_CheckBox.TabIndex = 0;
        UnsetUseOMR_CheckBox.Text = "Unset Use OMR Template Option";
        Main_ToolTip.SetToolTip(UnsetUseOMR_CheckBox, "Unset Use OMR Template Option");
        UnsetUseOMR_CheckBox.UseVisualStyleBackColor = true;
        // 
        // SetAutoMove_CheckBox
        // 
        SetAutoMove_CheckBox.Anchor = AnchorStyles.Left;
        SetAutoMove_CheckBox.AutoSize = true;
        SetAutoMove_CheckBox.Location = new Point(229, 3);
        SetAutoMove_CheckBox.Name = "SetAutoMove_CheckBox";
        SetAutoMove_CheckBox.Size = new Size(180, 19);
        SetAutoMove_CheckBox.TabIndex = 1;
        SetAutoMove_CheckBox.Text = "Set Auto Move To Next Zone";
        Main_ToolTip.SetToolTip(SetAutoMove_CheckBox, "Set Auto Move To Next Zone");
        SetAutoMove_CheckBox.UseVisualStyleBackColor = true;
        SetAutoMove_CheckBox.CheckedChanged += SetAutoMove_CheckBox_CheckedChanged;
        // 
        // SetLength_CheckBox
        // 
        SetLength_CheckBox.Anchor = AnchorStyles.Left;
        SetLength_CheckBox.AutoSize = true;
        SetLength_CheckBox.Location = new Point(3, 28);
        SetLength_CheckBox.Name = "SetLength_CheckBox";
        SetLength_CheckBox.Size = new Size(220, 19);
        SetLength_CheckBox.TabIndex = 2;
        SetLength_CheckBox.Text = "Set Length to Hit/Miss Value Length";
        Main_ToolTip.SetToolTip(SetLength_CheckBox, "Set Length to Hit/Miss Value Length");
        SetLength_CheckBox.UseVisualStyleBackColor = true;
        // 
        // UnsetAutoMove_CheckBox
        // 
        UnsetAutoMove_CheckBox.Anchor = AnchorStyles.Left;
        UnsetAutoMove_CheckBox.AutoSize = true;
        UnsetAutoMove_CheckBox.Location = new Point(229, 28);
        UnsetAutoMove_CheckBox.Name = "UnsetAutoMove_CheckBox";
        UnsetAutoMove_CheckBox.Size = new Size(190, 19);
        UnsetAutoMove_CheckBox.TabIndex = 3;
        UnsetAutoMove_CheckBox.Text = "Unset Auto Move to Next Zone";
        Main_ToolTip.SetToolTip(UnsetAutoMove_CheckBox, "Unset Use OMR Template Option");
        UnsetAutoMove_CheckBox.UseVisualStyleBackColor = true;
        UnsetAutoMove_CheckBox.CheckedChanged += UnsetAutoMove_CheckBox_CheckedChanged;
        // 
        // Buttons_FlowLayoutPanel
        // 
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
        Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
        Buttons_FlowLayoutPanel.Dock = DockStyle.Fill;
        Buttons_FlowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new Point(3, 539);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new Size(755, 36);
        Buttons_FlowLayoutPanel.TabIndex = 0;
        Buttons_FlowLayoutPanel.WrapContents = false;
        // 
        // Cancel_Button
        // 
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = DialogResult.Cancel;
        Cancel_Button.Location = new Point(657, 3);
        Cancel_Button.MinimumSize = new Size(95, 30);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new Size(95, 30);
        Cancel_Button.TabIndex = 1;
        Cancel_Button.Text = "&Cancel";
        Main_ToolTip.SetToolTip(Cancel_Button, "Ignore changes, close this screen");
        Cancel_Button.UseVisualStyleBackColor = true;
        // 
        // OK_Button
        // 
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new Point(556, 3);
        OK_Button.MinimumSize = new Size(95, 30);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new Size(95, 30);
        OK_Button.TabIndex = 0;
        OK_Button.Text = "&OK";
        Main_ToolTip.SetToolTip(OK_Button, "Accept the changes, close this screen");
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += OK_Button_Click;
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 1;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.Controls.Add(Grid_GroupBox, 0, 0);
        Main_TableLayoutPanel.Controls.Add(SettingsInGrid_GroupBox, 0, 1);
        Main_TableLayoutPanel.Controls.Add(OtherSettings_GroupBox, 0, 2);
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 3);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new Point(0, 0);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 4;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new Size(761, 578);
        Main_TableLayoutPanel.TabIndex = 0;
        // 
        // OmrSettings_Form
        // 
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        ClientSize = new Size(761, 578);
        Controls.Add(Main_TableLayoutPanel);
        Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        MinimumSize = new Size(748, 441);
        Name = "OmrSettings_Form";
        Text = "Adjust OMR Zone Settings";
        Grid_GroupBox.ResumeLayout(false);
        ((ISupportInitialize)Zones_DataGridView).EndInit();
        SettingsInGrid_GroupBox.ResumeLayout(false);
        SettingsInGrid_GroupBox.PerformLayout();
        AdjustZones_TableLayoutPanel.ResumeLayout(false);
        AdjustZones_TableLayoutPanel.PerformLayout();
        Settings1_FlowLayoutPanel.ResumeLayout(false);
        Settings1_FlowLayoutPanel.PerformLayout();
        Apply_FlowLayoutPanel.ResumeLayout(false);
        Apply_FlowLayoutPanel.PerformLayout();
        Settings2_FlowLayoutPanel.ResumeLayout(false);
        Settings2_FlowLayoutPanel.PerformLayout();
        Settings4_FlowLayoutPanel.ResumeLayout(false);
        Settings4_FlowLayoutPanel.PerformLayout();
        Settings3_FlowLayoutPanel.ResumeLayout(false);
        Settings3_FlowLayoutPanel.PerformLayout();
        Settings5_FlowLayoutPanel.ResumeLayout(false);
        Settings5_FlowLayoutPanel.PerformLayout();
        OtherSettings_GroupBox.ResumeLayout(false);
        OtherSettings_GroupBox.PerformLayout();
        AdjustOtherZoneSettings_TableLayoutPanel.ResumeLayout(false);
        AdjustOtherZoneSettings_TableLayoutPanel.PerformLayout();
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
