namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class Spelling_Dialog
{
    private System.ComponentModel.IContainer components;
    private GroupBox NotInDictionary_GroupBox;
    private Label NotFoundWord_Label;
    private Button Add_Button;
    private Button IgnoreAll_Button;
    private Button Ignore_Button;
    private GroupBox ChangeTo_GroupBox;
    private Button ChangeAll_Button;
    private Button Suggest_Button;
    private Button Change_Button;
    private Button Cancel_Button;
    private ListView Suggestions_ListView;
    private ColumnHeader Suggestions_ColumnHeader;
    private Label Suggestions_Label;
    private TextBox ChangeTo_TextBox;
    private ToolTip SpellingDialog_ToolTip;
    private FlowLayoutPanel NotInDictionary_FlowLayoutPanel;
    private TableLayoutPanel ChangeTo_TableLayoutPanel;
    private FlowLayoutPanel Change_FlowLayoutPanel;
    private TableLayoutPanel Main_TableLayoutPanel;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(Spelling_Dialog));
        NotInDictionary_GroupBox = new GroupBox();
        NotInDictionary_FlowLayoutPanel = new FlowLayoutPanel();
        NotFoundWord_Label = new Label();
        Ignore_Button = new Button();
        IgnoreAll_Button = new Button();
        Add_Button = new Button();
        ChangeTo_GroupBox = new GroupBox();
        ChangeTo_TableLayoutPanel = new TableLayoutPanel();
        Change_FlowLayoutPanel = new FlowLayoutPanel();
        ChangeTo_TextBox = new TextBox();
        Change_Button = new Button();
        Suggest_Button = new Button();
        ChangeAll_Button = new Button();
        Suggestions_ListView = new ListView();
        Suggestions_ColumnHeader = new ColumnHeader();
        Suggestions_Label = new Label();
        Cancel_Button = new Button();
        SpellingDialog_ToolTip = new ToolTip(components);
        Main_TableLayoutPanel = new TableLayoutPanel();
        NotInDictionary_GroupBox.SuspendLayout();
        NotInDictionary_FlowLayoutPanel.SuspendLayout();
        ChangeTo_GroupBox.SuspendLayout();
        ChangeTo_TableLayoutPanel.SuspendLayout();
        Change_FlowLayoutPanel.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // NotInDictionary_GroupBox
        // 
        NotInDictionary_GroupBox.AutoSize = true;
        NotInDictionary_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        NotInDictionary_GroupBox.Controls.Add(NotInDictionary_FlowLayoutPanel);
        NotInDictionary_GroupBox.Dock = DockStyle.Fill;
        NotInDictionary_GroupBox.Location = new Point(4, 4);
        NotInDictionary_GroupBox.Margin = new Padding(4, 4, 4, 4);
        NotInDictionary_GroupBox.Name = "NotInDictionary_GroupBox";
        NotInDictionary_GroupBox.Padding = new Padding(4, 4, 4, 4);
        NotInDictionary_GroupBox.Size = new Size(799, 82);
        NotInDictionary_GroupBox.TabIndex = 0;
        NotInDictionary_GroupBox.TabStop = false;
        NotInDictionary_GroupBox.Text = "Not In Dictionary";
        // 
        // NotInDictionary_FlowLayoutPanel
        // 
        NotInDictionary_FlowLayoutPanel.AutoSize = true;
        NotInDictionary_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        NotInDictionary_FlowLayoutPanel.Controls.Add(NotFoundWord_Label);
        NotInDictionary_FlowLayoutPanel.Controls.Add(Ignore_Button);
        NotInDictionary_FlowLayoutPanel.Controls.Add(IgnoreAll_Button);
        NotInDictionary_FlowLayoutPanel.Controls.Add(Add_Button);
        NotInDictionary_FlowLayoutPanel.Dock = DockStyle.Fill;
        NotInDictionary_FlowLayoutPanel.Location = new Point(4, 25);
        NotInDictionary_FlowLayoutPanel.Margin = new Padding(4, 4, 4, 4);
        NotInDictionary_FlowLayoutPanel.Name = "NotInDictionary_FlowLayoutPanel";
        NotInDictionary_FlowLayoutPanel.Size = new Size(791, 53);
        NotInDictionary_FlowLayoutPanel.TabIndex = 7;
        NotInDictionary_FlowLayoutPanel.WrapContents = false;
        // 
        // NotFoundWord_Label
        // 
        NotFoundWord_Label.Anchor = AnchorStyles.Left;
        NotFoundWord_Label.BorderStyle = BorderStyle.FixedSingle;
        NotFoundWord_Label.ForeColor = Color.Red;
        NotFoundWord_Label.Location = new Point(4, 6);
        NotFoundWord_Label.Margin = new Padding(4, 0, 4, 0);
        NotFoundWord_Label.Name = "NotFoundWord_Label";
        NotFoundWord_Label.Size = new Size(305, 40);
        NotFoundWord_Label.TabIndex = 6;
        // 
        // Ignore_Button
        // 
        Ignore_Button.Anchor = AnchorStyles.Left;
        Ignore_Button.AutoSize = true;
        Ignore_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Ignore_Button.Location = new Point(317, 4);
        Ignore_Button.Margin = new Padding(4, 4, 4, 4);
        Ignore_Button.MinimumSize = new Size(142, 45);
        Ignore_Button.Name = "Ignore_Button";
        Ignore_Button.Size = new Size(142, 45);
        Ignore_Button.TabIndex = 1;
        Ignore_Button.Text = "Ignore";
        SpellingDialog_ToolTip.SetToolTip(Ignore_Button, "Ignore this instance of the specified word");
        Ignore_Button.UseVisualStyleBackColor = true;
        Ignore_Button.Click += Ignore_Button_Click;
        // 
        // IgnoreAll_Button
        // 
        IgnoreAll_Button.Anchor = AnchorStyles.Left;
        IgnoreAll_Button.AutoSize = true;
        IgnoreAll_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        IgnoreAll_Button.Location = new Point(467, 4);
        IgnoreAll_Button.Margin = new Padding(4, 4, 4, 4);
        IgnoreAll_Button.MinimumSize = new Size(142, 45);
        IgnoreAll_Button.Name = "IgnoreAll_Button";
        IgnoreAll_Button.Size = new Size(142, 45);
        IgnoreAll_Button.TabIndex = 2;
        IgnoreAll_Button.Text = "Ignore All";
        SpellingDialog_ToolTip.SetToolTip(IgnoreAll_Button, "Ignore all instances of the specified word");
        IgnoreAll_Button.UseVisualStyleBackColor = true;
        IgnoreAll_Button.Click += IgnoreAll_Button_Click;
        // 
        // Add_Button
        // 
        Add_Button.Anchor = AnchorStyles.Left;
        Add_Button.AutoSize = true;
        Add_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Add_Button.Location = new Point(617, 4);
        Add_Button.Margin = new Padding(4, 4, 4, 4);
        Add_Button.MinimumSize = new Size(142, 45);
        Add_Button.Name = "Add_Button";
        Add_Button.Size = new Size(142, 45);
        Add_Button.TabIndex = 3;
        Add_Button.Text = "Add";
        SpellingDialog_ToolTip.SetToolTip(Add_Button, "Add the specified word to the current dictionary");
        Add_Button.UseVisualStyleBackColor = true;
        Add_Button.Click += Add_Button_Click;
        // 
        // ChangeTo_GroupBox
        // 
        ChangeTo_GroupBox.AutoSize = true;
        ChangeTo_GroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ChangeTo_GroupBox.Controls.Add(ChangeTo_TableLayoutPanel);
        ChangeTo_GroupBox.Location = new Point(4, 94);
        ChangeTo_GroupBox.Margin = new Padding(4, 4, 4, 4);
        ChangeTo_GroupBox.Name = "ChangeTo_GroupBox";
        ChangeTo_GroupBox.Padding = new Padding(4, 4, 4, 4);
        ChangeTo_GroupBox.Size = new Size(792, 358);
        ChangeTo_GroupBox.TabIndex = 1;
        ChangeTo_GroupBox.TabStop = false;
        ChangeTo_GroupBox.Text = "Change To";
        // 
        // ChangeTo_TableLayoutPanel
        // 
        ChangeTo_TableLayoutPanel.AutoSize = true;
        ChangeTo_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ChangeTo_TableLayoutPanel.ColumnCount = 1;
        ChangeTo_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        ChangeTo_TableLayoutPanel.Controls.Add(Change_FlowLayoutPanel, 0, 0);
        ChangeTo_TableLayoutPanel.Controls.Add(Suggestions_ListView, 0, 2);
        ChangeTo_TableLayoutPanel.Controls.Add(Suggestions_Label, 0, 1);
        ChangeTo_TableLayoutPanel.Dock = DockStyle.Fill;
        ChangeTo_TableLayoutPanel.Location = new Point(4, 25);
        ChangeTo_TableLayoutPanel.Margin = new Padding(4, 4, 4, 4);
        ChangeTo_TableLayoutPanel.Name = "ChangeTo_TableLayoutPanel";
        ChangeTo_TableLayoutPanel.RowCount = 3;
        ChangeTo_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ChangeTo_TableLayoutPanel.RowStyles.Add(new RowStyle());
        ChangeTo_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        ChangeTo_TableLayoutPanel.Size = new Size(784, 329);
        ChangeTo_TableLayoutPanel.TabIndex = 12;
        // 
        // Change_FlowLayoutPanel
        // 
        Change_FlowLayoutPanel.AutoSize = true;
        Change_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Change_FlowLayoutPanel.Controls.Add(ChangeTo_TextBox);
        Change_FlowLayoutPanel.Controls.Add(Change_Button);
        Change_FlowLayoutPanel.Controls.Add(Suggest_Button);
        Change_FlowLayoutPanel.Controls.Add(ChangeAll_Button);
        Change_FlowLayoutPanel.Dock = DockStyle.Fill;
        Change_FlowLayoutPanel.Location = new Point(4, 4);
        Change_FlowLayoutPanel.Margin = new Padding(4, 4, 4, 4);
        Change_FlowLayoutPanel.Name = "Change_FlowLayoutPanel";
        Change_FlowLayoutPanel.Size = new Size(776, 53);
        Change_FlowLayoutPanel.TabIndex = 11;
        Change_FlowLayoutPanel.WrapContents = false;
        // 
        // ChangeTo_TextBox
        // 
        ChangeTo_TextBox.Location = new Point(4, 4);
        ChangeTo_TextBox.Margin = new Padding(4, 4, 4, 4);
        ChangeTo_TextBox.Name = "ChangeTo_TextBox";
        ChangeTo_TextBox.Size = new Size(301, 28);
        ChangeTo_TextBox.TabIndex = 4;
        ChangeTo_TextBox.TextChanged += ChangeTo_TextBox_TextChanged;
        ChangeTo_TextBox.Enter += ChangeTo_TextBox_Enter;
        ChangeTo_TextBox.Leave += ChangeTo_TextBox_Leave;
        // 
        // Change_Button
        // 
        Change_Button.AutoSize = true;
        Change_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Change_Button.Location = new Point(313, 4);
        Change_Button.Margin = new Padding(4, 4, 4, 4);
        Change_Button.MinimumSize = new Size(142, 45);
        Change_Button.Name = "Change_Button";
        Change_Button.Size = new Size(142, 45);
        Change_Button.TabIndex = 5;
        Change_Button.Text = "Change";
        SpellingDialog_ToolTip.SetToolTip(Change_Button, "Replace this instance of the specified word");
        Change_Button.UseVisualStyleBackColor = true;
        Change_Button.Click += Change_Button_Click;
        // 
        // Suggest_Button
        // 
        Suggest_Button.AutoSize = true;
        Suggest_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Suggest_Button.Location = new Point(463, 4);
        Suggest_Button.Margin = new Padding(4, 4, 4, 4);
        Suggest_Button.MinimumSize = new Size(142, 45);
        Suggest_Button.Name = "Suggest_Button";
        Suggest_Button.Size = new Size(142, 45);
        Suggest_Button.TabIndex = 6;
        Suggest_Button.Text = "Suggest";
        SpellingDialog_ToolTip.SetToolTip(Suggest_Button, "Suggest similar words");
        Suggest_Button.UseVisualStyleBackColor = true;
        Suggest_Button.Click += Suggest_Button_Click;
        // 
        // ChangeAll_Button
        // 
        ChangeAll_Button.AutoSize = true;
        ChangeAll_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        ChangeAll_Button.Location = new Point(613, 4);
        ChangeAll_Button.Margin = new Padding(4, 4, 4, 4);
        ChangeAll_Button.MinimumSize = new Size(142, 45);
        ChangeAll_Button.Name = "ChangeAll_Button";
        ChangeAll_Button.Size = new Size(142, 45);
        ChangeAll_Button.TabIndex = 7;
        ChangeAll_Button.Text = "Change All";
        SpellingDialog_ToolTip.SetToolTip(ChangeAll_Button, "Replace all instances of the specified word");
        ChangeAll_Button.UseVisualStyleBackColor = true;
        ChangeAll_Button.Click += ChangeAll_Button_Click;
        // 
        // Suggestions_ListView
        // 
        Suggestions_ListView.Columns.AddRange(new ColumnHeader[] { Suggestions_ColumnHeader });
        Suggestions_ListView.Dock = DockStyle.Fill;
        Suggestions_ListView.HeaderStyle = ColumnHeaderStyle.None;
        Suggestions_ListView.HideSelection = false;
        Suggestions_ListView.Location = new Point(4, 87);
        Suggestions_ListView.Margin = new Padding(4, 4, 4, 4);
        Suggestions_ListView.MultiSelect = false;
        Suggestions_ListView.Name = "Suggestions_ListView";
        Suggestions_ListView.Size = new Size(776, 238);
        Suggestions_ListView.TabIndex = 8;
        Suggestions_ListView.UseCompatibleStateImageBehavior = false;
        Suggestions_ListView.View = View.Details;
        Suggestions_ListView.SelectedIndexChanged += Suggestions_ListView_SelectedIndexChanged;
        Suggestions_ListView.DoubleClick += Suggestions_ListView_DoubleClick;
        Suggestions_ListView.Enter += Suggestions_ListView_Enter;
        Suggestions_ListView.Leave += Suggestions_ListView_Leave;
        // 
        // Suggestions_ColumnHeader
        // 
        Suggestions_ColumnHeader.Text = string.Empty;
        Suggestions_ColumnHeader.Width = 534;
        // 
        // Suggestions_Label
        // 
        Suggestions_Label.AutoSize = true;
        Suggestions_Label.Location = new Point(4, 61);
        Suggestions_Label.Margin = new Padding(4, 0, 4, 0);
        Suggestions_Label.Name = "Suggestions_Label";
        Suggestions_Label.Size = new Size(114, 22);
        Suggestions_Label.TabIndex = 10;
        Suggestions_Label.Text = "Suggestions:";
        // 
        // Cancel_Button
        // 
        Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = DialogResult.Cancel;
        Cancel_Button.Location = new Point(661, 494);
        Cancel_Button.Margin = new Padding(4, 4, 4, 4);
        Cancel_Button.MinimumSize = new Size(142, 45);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new Size(142, 45);
        Cancel_Button.TabIndex = 0;
        Cancel_Button.Text = "&Cancel";
        SpellingDialog_ToolTip.SetToolTip(Cancel_Button, "Close this window");
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 1;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        Main_TableLayoutPanel.Controls.Add(NotInDictionary_GroupBox, 0, 0);
        Main_TableLayoutPanel.Controls.Add(Cancel_Button, 0, 2);
        Main_TableLayoutPanel.Controls.Add(ChangeTo_GroupBox, 0, 1);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new Point(0, 0);
        Main_TableLayoutPanel.Margin = new Padding(4, 4, 4, 4);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new Size(807, 543);
        Main_TableLayoutPanel.TabIndex = 2;
        // 
        // Spelling_Dialog
        // 
        AutoScaleDimensions = new SizeF(144f, 144f);
        AutoScaleMode = AutoScaleMode.Dpi;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        CancelButton = Cancel_Button;
        ClientSize = new Size(807, 543);
        Controls.Add(Main_TableLayoutPanel);
        Font = new Font("Microsoft Sans Serif", 9f);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        Icon = (Icon)resources.GetObject("$this.Icon");
        Margin = new Padding(4, 4, 4, 4);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "Spelling_Dialog";
        Text = "Spelling Dialog";
        NotInDictionary_GroupBox.ResumeLayout(false);
        NotInDictionary_GroupBox.PerformLayout();
        NotInDictionary_FlowLayoutPanel.ResumeLayout(false);
        NotInDictionary_FlowLayoutPanel.PerformLayout();
        ChangeTo_GroupBox.ResumeLayout(false);
        ChangeTo_GroupBox.PerformLayout();
        ChangeTo_TableLayoutPanel.ResumeLayout(false);
        ChangeTo_TableLayoutPanel.PerformLayout();
        Change_FlowLayoutPanel.ResumeLayout(false);
        Change_FlowLayoutPanel.PerformLayout();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }
}
