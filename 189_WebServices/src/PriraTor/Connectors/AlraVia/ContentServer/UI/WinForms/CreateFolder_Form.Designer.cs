namespace PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms
{
    using System.Windows.Forms;
#pragma warning disable CS1591
    partial class CreateFolder_Form
    {
        private System.ComponentModel.IContainer components = null;
        private Button OK_Button;
        private Button Cancel_Button;
        private TableLayoutPanel Buttons_TableLayoutPanel;
        private Label Tooltip_Label;
        private TextBox FolderName_Text;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateFolder_Form));
            OK_Button = new Button();
            Cancel_Button = new Button();
            Buttons_TableLayoutPanel = new TableLayoutPanel();
            Tooltip_Label = new Label();
            FolderName_Text = new TextBox();
            Buttons_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // OK_Button
            // 
            OK_Button.DialogResult = DialogResult.OK;
            OK_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            OK_Button.Location = new System.Drawing.Point(3, 4);
            OK_Button.Margin = new Padding(3, 4, 3, 4);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(90, 30);
            OK_Button.TabIndex = 2;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            // 
            // Cancel_Button
            // 
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            Cancel_Button.Location = new System.Drawing.Point(99, 4);
            Cancel_Button.Margin = new Padding(3, 4, 3, 4);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(90, 30);
            Cancel_Button.TabIndex = 3;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // Buttons_TableLayoutPanel
            // 
            Buttons_TableLayoutPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Buttons_TableLayoutPanel.AutoSize = true;
            Buttons_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_TableLayoutPanel.ColumnCount = 2;
            Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
            Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 0);
            Buttons_TableLayoutPanel.Location = new System.Drawing.Point(180, 68);
            Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            Buttons_TableLayoutPanel.RowCount = 1;
            Buttons_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.Size = new System.Drawing.Size(192, 38);
            Buttons_TableLayoutPanel.TabIndex = 4;
            // 
            // Tooltip_Label
            // 
            Tooltip_Label.AutoSize = true;
            Tooltip_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            Tooltip_Label.Location = new System.Drawing.Point(12, 12);
            Tooltip_Label.Margin = new Padding(3, 3, 3, 3);
            Tooltip_Label.Name = "Tooltip_Label";
            Tooltip_Label.Size = new System.Drawing.Size(148, 15);
            Tooltip_Label.TabIndex = 6;
            Tooltip_Label.Text = "Enter a name for the folder";
            // 
            // FolderName_Text
            // 
            FolderName_Text.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            FolderName_Text.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            FolderName_Text.Location = new System.Drawing.Point(21, 38);
            FolderName_Text.Margin = new Padding(12, 6, 6, 6);
            FolderName_Text.Name = "FolderName_Text";
            FolderName_Text.Size = new System.Drawing.Size(348, 23);
            FolderName_Text.TabIndex = 5;
            FolderName_Text.TextChanged += FolderName_Text_TextChanged;
            FolderName_Text.KeyPress += FolderName_Text_KeyPress;
            // 
            // CreateFolder_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(384, 118);
            Controls.Add(Tooltip_Label);
            Controls.Add(FolderName_Text);
            Controls.Add(Buttons_TableLayoutPanel);
            Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(3, 4, 3, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CreateFolder_Form";
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "CreateFolder_Form";
            Shown += CreateFolder_Form_Shown;
            Buttons_TableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
#pragma warning restore CS1591
}
