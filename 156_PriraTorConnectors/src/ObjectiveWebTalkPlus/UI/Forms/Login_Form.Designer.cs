namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;

internal partial class Login_Form
{
    private System.ComponentModel.IContainer? components = null;
    private TableLayoutPanel Main_TableLayoutPanel;
    private TextBox Password_TextBox;
    private TableLayoutPanel Button_TableLayoutPanel;
    private Button OK_Button;
    private Button Cancel_Button;
    private Label Username_Label;
    private Label Password_Label;
    private TextBox Username_TextBox;

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Login_Form));
        Main_TableLayoutPanel = new TableLayoutPanel();
        Password_TextBox = new TextBox();
        Button_TableLayoutPanel = new TableLayoutPanel();
        OK_Button = new Button();
        Cancel_Button = new Button();
        Username_Label = new Label();
        Password_Label = new Label();
        Username_TextBox = new TextBox();
        Main_TableLayoutPanel.SuspendLayout();
        Button_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Main_TableLayoutPanel.Controls.Add(Password_TextBox, 1, 1);
        Main_TableLayoutPanel.Controls.Add(Button_TableLayoutPanel, 1, 2);
        Main_TableLayoutPanel.Controls.Add(Username_Label, 0, 0);
        Main_TableLayoutPanel.Controls.Add(Password_Label, 0, 1);
        Main_TableLayoutPanel.Controls.Add(Username_TextBox, 1, 0);
        Main_TableLayoutPanel.Dock = DockStyle.Fill;
        Main_TableLayoutPanel.Location = new Point(3, 3);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.Padding = new Padding(3);
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Main_TableLayoutPanel.Size = new Size(326, 120);
        Main_TableLayoutPanel.TabIndex = 0;
        // 
        // Password_TextBox
        // 
        Password_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        Password_TextBox.Location = new Point(80, 35);
        Password_TextBox.MinimumSize = new Size(233, 4);
        Password_TextBox.Name = "Password_TextBox";
        Password_TextBox.PasswordChar = '*';
        Password_TextBox.Size = new Size(240, 23);
        Password_TextBox.TabIndex = 3;
        Password_TextBox.KeyPress += Password_TextBox_KeyPress;
        // 
        // Button_TableLayoutPanel
        // 
        Button_TableLayoutPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        Button_TableLayoutPanel.AutoSize = true;
        Button_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Button_TableLayoutPanel.ColumnCount = 2;
        Button_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Button_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        Button_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
        Button_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 0);
        Button_TableLayoutPanel.Location = new Point(148, 83);
        Button_TableLayoutPanel.Name = "Button_TableLayoutPanel";
        Button_TableLayoutPanel.RowCount = 1;
        Button_TableLayoutPanel.RowStyles.Add(new RowStyle());
        Button_TableLayoutPanel.Size = new Size(172, 31);
        Button_TableLayoutPanel.TabIndex = 4;
        // 
        // OK_Button
        // 
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new Point(3, 3);
        OK_Button.MinimumSize = new Size(80, 25);
        OK_Button.Name = "OK_Button";
        OK_Button.Size = new Size(80, 25);
        OK_Button.TabIndex = 0;
        OK_Button.Text = "&OK";
        OK_Button.UseVisualStyleBackColor = true;
        OK_Button.Click += OK_Button_Click;
        // 
        // Cancel_Button
        // 
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = DialogResult.Cancel;
        Cancel_Button.Location = new Point(89, 3);
        Cancel_Button.MinimumSize = new Size(80, 25);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new Size(80, 25);
        Cancel_Button.TabIndex = 1;
        Cancel_Button.Text = "&Cancel";
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // Username_Label
        // 
        Username_Label.Anchor = AnchorStyles.Left;
        Username_Label.AutoSize = true;
        Username_Label.Location = new Point(6, 10);
        Username_Label.Name = "Username_Label";
        Username_Label.Size = new Size(68, 15);
        Username_Label.TabIndex = 0;
        Username_Label.Text = "&User Name:";
        // 
        // Password_Label
        // 
        Password_Label.Anchor = AnchorStyles.Left;
        Password_Label.AutoSize = true;
        Password_Label.Location = new Point(6, 39);
        Password_Label.Name = "Password_Label";
        Password_Label.Size = new Size(60, 15);
        Password_Label.TabIndex = 2;
        Password_Label.Text = "&Password:";
        // 
        // Username_TextBox
        // 
        Username_TextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        Username_TextBox.Location = new Point(80, 6);
        Username_TextBox.MinimumSize = new Size(233, 4);
        Username_TextBox.Name = "Username_TextBox";
        Username_TextBox.Size = new Size(240, 23);
        Username_TextBox.TabIndex = 1;
        Username_TextBox.KeyPress += Username_TextBox_KeyPress;
        // 
        // Login_Form
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        CancelButton = Cancel_Button;
        ClientSize = new Size(332, 126);
        Controls.Add(Main_TableLayoutPanel);
        Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Icon = (Icon?)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "Login_Form";
        Padding = new Padding(3);
        StartPosition = FormStartPosition.CenterParent;
        Text = "Enter Objective Login & Password";
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        Button_TableLayoutPanel.ResumeLayout(false);
        Button_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
