namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

partial class Login_Form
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
        Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        Password_TextBox = new System.Windows.Forms.TextBox();
        Button_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        OK_Button = new System.Windows.Forms.Button();
        Cancel_Button = new System.Windows.Forms.Button();
        Username_Label = new System.Windows.Forms.Label();
        Password_Label = new System.Windows.Forms.Label();
        Username_TextBox = new System.Windows.Forms.TextBox();
        Main_TableLayoutPanel.SuspendLayout();
        Button_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 2;
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Main_TableLayoutPanel.Controls.Add(Password_TextBox, 1, 1);
        Main_TableLayoutPanel.Controls.Add(Button_TableLayoutPanel, 1, 2);
        Main_TableLayoutPanel.Controls.Add(Username_Label, 0, 0);
        Main_TableLayoutPanel.Controls.Add(Password_Label, 0, 1);
        Main_TableLayoutPanel.Controls.Add(Username_TextBox, 1, 0);
        Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.Padding = new System.Windows.Forms.Padding(3);
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(326, 120);
        Main_TableLayoutPanel.TabIndex = 0;
        // 
        // Password_TextBox
        // 
        Password_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        Password_TextBox.Location = new System.Drawing.Point(80, 35);
        Password_TextBox.MinimumSize = new System.Drawing.Size(233, 4);
        Password_TextBox.Name = "Password_TextBox";
        Password_TextBox.PasswordChar = '*';
        Password_TextBox.Size = new System.Drawing.Size(240, 23);
        Password_TextBox.TabIndex = 3;
        Password_TextBox.KeyPress += Password_TextBox_KeyPress;
        // 
        // Button_TableLayoutPanel
        // 
        Button_TableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        Button_TableLayoutPanel.AutoSize = true;
        Button_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Button_TableLayoutPanel.ColumnCount = 2;
        Button_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Button_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        Button_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
        Button_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 0);
        Button_TableLayoutPanel.Location = new System.Drawing.Point(148, 83);
        Button_TableLayoutPanel.Name = "Button_TableLayoutPanel";
        Button_TableLayoutPanel.RowCount = 1;
        Button_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Button_TableLayoutPanel.Size = new System.Drawing.Size(172, 31);
        Button_TableLayoutPanel.TabIndex = 4;
        // 
        // OK_Button
        // 
        OK_Button.AutoSize = true;
        OK_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        OK_Button.Location = new System.Drawing.Point(3, 3);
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
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        Cancel_Button.Location = new System.Drawing.Point(89, 3);
        Cancel_Button.MinimumSize = new System.Drawing.Size(80, 25);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(80, 25);
        Cancel_Button.TabIndex = 1;
        Cancel_Button.Text = "&Cancel";
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // Username_Label
        // 
        Username_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        Username_Label.AutoSize = true;
        Username_Label.Location = new System.Drawing.Point(6, 10);
        Username_Label.Name = "Username_Label";
        Username_Label.Size = new System.Drawing.Size(68, 15);
        Username_Label.TabIndex = 0;
        Username_Label.Text = "&User Name:";
        // 
        // Password_Label
        // 
        Password_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        Password_Label.AutoSize = true;
        Password_Label.Location = new System.Drawing.Point(6, 39);
        Password_Label.Name = "Password_Label";
        Password_Label.Size = new System.Drawing.Size(60, 15);
        Password_Label.TabIndex = 2;
        Password_Label.Text = "&Password:";
        // 
        // Username_TextBox
        // 
        Username_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        Username_TextBox.Location = new System.Drawing.Point(80, 6);
        Username_TextBox.MinimumSize = new System.Drawing.Size(233, 4);
        Username_TextBox.Name = "Username_TextBox";
        Username_TextBox.Size = new System.Drawing.Size(240, 23);
        Username_TextBox.TabIndex = 1;
        Username_TextBox.KeyPress += Username_TextBox_KeyPress;
        // 
        // Login_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        AutoSize = true;
        AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        CancelButton = Cancel_Button;
        ClientSize = new System.Drawing.Size(332, 126);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "Login_Form";
        Padding = new System.Windows.Forms.Padding(3);
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = "Login to ECM";
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        Button_TableLayoutPanel.ResumeLayout(false);
        Button_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.TextBox Password_TextBox;
    private System.Windows.Forms.TableLayoutPanel Button_TableLayoutPanel;
    private System.Windows.Forms.Button OK_Button;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Label Username_Label;
    private System.Windows.Forms.Label Password_Label;

    #region Public Accessors

    public string UserName
    {
        get { return this.Username_TextBox.Text; }
        set { this.Username_TextBox.Text = value; }
    }

    public string Password
    {
        get { return this.Password_TextBox.Text; }
        set { this.Password_TextBox.Text = value; }
    }

    #endregion

    private System.Windows.Forms.TextBox Username_TextBox;

}
