using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

public class InputBox_Dialog : Form
{
    /// <summary>
    ///     Required designer variable.
    /// </summary>
    private Container components;

    private Label Prompt_Label;
    private Button OK_Button;
    private Button Cancel_Button;
    private TextBox Input_TextBox;
    private TableLayoutPanel Main_TableLayoutPanel;

    public InputBox_Dialog()
    {
        InitializeComponent();
    }

    /// <summary>
    ///     Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.Prompt_Label = new Label();
        this.OK_Button = new Button();
        this.Cancel_Button = new Button();
        this.Input_TextBox = new TextBox();
        this.Main_TableLayoutPanel = new TableLayoutPanel();
        this.Main_TableLayoutPanel.SuspendLayout();
        this.SuspendLayout();

        // 
        // Prompt_Label
        // 
        this.Prompt_Label.AutoSize = true;
        this.Prompt_Label.BackColor = System.Drawing.SystemColors.Control;
        this.Prompt_Label.Dock = DockStyle.Fill;
        this.Prompt_Label.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.Prompt_Label.Location = new Point(3, 0);
        this.Prompt_Label.Name = "Prompt_Label";
        this.Main_TableLayoutPanel.SetRowSpan(this.Prompt_Label, 2);
        this.Prompt_Label.Size = new Size(280, 72);
        this.Prompt_Label.TabIndex = 3;
        this.Prompt_Label.TextAlign = ContentAlignment.MiddleLeft;

        // 
        // OK_Button
        // 
        this.OK_Button.AutoSize = true;
        this.OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.OK_Button.DialogResult = DialogResult.OK;
        this.OK_Button.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.OK_Button.Location = new Point(289, 3);
        this.OK_Button.MinimumSize = new Size(95, 30);
        this.OK_Button.Name = "OK_Button";
        this.OK_Button.Size = new Size(95, 30);
        this.OK_Button.TabIndex = 1;
        this.OK_Button.Text = "&OK";

        // 
        // Cancel_Button
        // 
        this.Cancel_Button.AutoSize = true;
        this.Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Cancel_Button.DialogResult = DialogResult.Cancel;
        this.Cancel_Button.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.Cancel_Button.Location = new Point(289, 39);
        this.Cancel_Button.MinimumSize = new Size(95, 30);
        this.Cancel_Button.Name = "Cancel_Button";
        this.Cancel_Button.Size = new Size(95, 30);
        this.Cancel_Button.TabIndex = 2;
        this.Cancel_Button.Text = "&Cancel";

        // 
        // Input_TextBox
        // 
        this.Main_TableLayoutPanel.SetColumnSpan(this.Input_TextBox, 2);
        this.Input_TextBox.Dock = DockStyle.Fill;
        this.Input_TextBox.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.Input_TextBox.Location = new Point(3, 75);
        this.Input_TextBox.Name = "Input_TextBox";
        this.Input_TextBox.Size = new Size(381, 21);
        this.Input_TextBox.TabIndex = 0;

        // 
        // Main_TableLayoutPanel
        // 
        this.Main_TableLayoutPanel.AutoSize = true;
        this.Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Main_TableLayoutPanel.ColumnCount = 2;
        this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.Main_TableLayoutPanel.Controls.Add(this.Prompt_Label, 0, 0);
        this.Main_TableLayoutPanel.Controls.Add(this.Input_TextBox, 0, 2);
        this.Main_TableLayoutPanel.Controls.Add(this.OK_Button, 1, 0);
        this.Main_TableLayoutPanel.Controls.Add(this.Cancel_Button, 1, 1);
        this.Main_TableLayoutPanel.Dock = DockStyle.Fill;
        this.Main_TableLayoutPanel.Location = new Point(0, 0);
        this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        this.Main_TableLayoutPanel.RowCount = 3;
        this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
        this.Main_TableLayoutPanel.Size = new Size(387, 110);
        this.Main_TableLayoutPanel.TabIndex = 4;

        // 
        // InputBox_Dialog
        // 
        this.AcceptButton = this.OK_Button;
        this.AutoScaleBaseSize = new Size(5, 13);
        this.AutoSize = true;
        this.CancelButton = this.Cancel_Button;
        this.ClientSize = new Size(387, 110);
        this.Controls.Add(this.Main_TableLayoutPanel);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "InputBox_Dialog";
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "InputBox";
        this.Main_TableLayoutPanel.ResumeLayout(false);
        this.Main_TableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #region Public Accessors

    public string FormCaption
    {
        get { return this.Text; }
        set { this.Text = value; }
    }

    public string FormPrompt
    {
        get { return this.Prompt_Label.Text; }
        set { this.Prompt_Label.Text = value; }
    }

    public string InputValue
    {
        get { return this.Input_TextBox.Text; }
        set
        {
            this.Input_TextBox.Text = value;
            this.Input_TextBox.SelectionStart = 0;
            this.Input_TextBox.SelectionLength = this.Input_TextBox.Text.Length;
            this.Input_TextBox.Focus();
        }
    }

    #endregion

    public static DialogResult InputBox(string prompt, string title, ref string user_value)
    {
        var _form = new InputBox_Dialog();

        _form.FormPrompt = prompt;
        _form.FormCaption = title;
        _form.InputValue = user_value;

        _form.ShowDialog();

        var result = _form.DialogResult;

        if (result == DialogResult.OK)
            user_value = _form.InputValue;

        _form.Close();

        return result;
    }
}
