namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms
{
    partial class CreateFolder_Form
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateFolder_Form));
            OK_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            Buttons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Tooltip_Label = new System.Windows.Forms.Label();
            FolderName_Text = new System.Windows.Forms.TextBox();
            Buttons_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // OK_Button
            // 
            OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            OK_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            OK_Button.Location = new System.Drawing.Point(3, 4);
            OK_Button.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(90, 30);
            OK_Button.TabIndex = 2;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            // 
            // Cancel_Button
            // 
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Cancel_Button.Location = new System.Drawing.Point(99, 4);
            Cancel_Button.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(90, 30);
            Cancel_Button.TabIndex = 3;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // Buttons_TableLayoutPanel
            // 
            Buttons_TableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Buttons_TableLayoutPanel.AutoSize = true;
            Buttons_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_TableLayoutPanel.ColumnCount = 2;
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
            Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 0);
            Buttons_TableLayoutPanel.Location = new System.Drawing.Point(180, 68);
            Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            Buttons_TableLayoutPanel.RowCount = 1;
            Buttons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.Size = new System.Drawing.Size(192, 38);
            Buttons_TableLayoutPanel.TabIndex = 4;
            // 
            // Tooltip_Label
            // 
            Tooltip_Label.AutoSize = true;
            Tooltip_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Tooltip_Label.Location = new System.Drawing.Point(12, 12);
            Tooltip_Label.Margin = new System.Windows.Forms.Padding(3);
            Tooltip_Label.Name = "Tooltip_Label";
            Tooltip_Label.Size = new System.Drawing.Size(148, 15);
            Tooltip_Label.TabIndex = 6;
            Tooltip_Label.Text = "Enter a name for the folder";
            // 
            // FolderName_Text
            // 
            FolderName_Text.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            FolderName_Text.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FolderName_Text.Location = new System.Drawing.Point(21, 38);
            FolderName_Text.Margin = new System.Windows.Forms.Padding(12, 6, 6, 6);
            FolderName_Text.Name = "FolderName_Text";
            FolderName_Text.Size = new System.Drawing.Size(348, 23);
            FolderName_Text.TabIndex = 5;
            FolderName_Text.TextChanged += FolderName_Text_TextChanged;
            FolderName_Text.KeyPress += FolderName_Text_KeyPress;
            // 
            // CreateFolder_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(384, 118);
            Controls.Add(Tooltip_Label);
            Controls.Add(FolderName_Text);
            Controls.Add(Buttons_TableLayoutPanel);
            Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CreateFolder_Form";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            Text = "CreateFolder_Form";
            Shown += CreateFolder_Form_Shown;
            Buttons_TableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.TableLayoutPanel Buttons_TableLayoutPanel;
        private System.Windows.Forms.Label Tooltip_Label;
        private System.Windows.Forms.TextBox FolderName_Text;
    }
}
