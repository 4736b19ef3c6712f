namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms
{
    partial class LogonPrompt_Form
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
            OK_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            Username_Label = new System.Windows.Forms.Label();
            Password_Label = new System.Windows.Forms.Label();
            Username_Textbox = new System.Windows.Forms.TextBox();
            Password_Textbox = new System.Windows.Forms.TextBox();
            Buttons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            Buttons_TableLayoutPanel.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // OK_Button
            // 
            OK_Button.DialogResult = System.Windows.Forms.DialogResult.OK;
            OK_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            OK_Button.Location = new System.Drawing.Point(7, 7);
            OK_Button.Margin = new System.Windows.Forms.Padding(7);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(105, 35);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            // 
            // Cancel_Button
            // 
            Cancel_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Cancel_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Cancel_Button.Location = new System.Drawing.Point(126, 7);
            Cancel_Button.Margin = new System.Windows.Forms.Padding(7);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(105, 35);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            // 
            // Username_Label
            // 
            Username_Label.AutoSize = true;
            Username_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Username_Label.Location = new System.Drawing.Point(3, 3);
            Username_Label.Margin = new System.Windows.Forms.Padding(3);
            Username_Label.Name = "Username_Label";
            Username_Label.Size = new System.Drawing.Size(63, 15);
            Username_Label.TabIndex = 3;
            Username_Label.Text = "Username:";
            Username_Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Password_Label
            // 
            Password_Label.AutoSize = true;
            Password_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Password_Label.Location = new System.Drawing.Point(3, 40);
            Password_Label.Margin = new System.Windows.Forms.Padding(3);
            Password_Label.Name = "Password_Label";
            Password_Label.Size = new System.Drawing.Size(60, 15);
            Password_Label.TabIndex = 4;
            Password_Label.Text = "Password:";
            Password_Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Username_Textbox
            // 
            Username_Textbox.Dock = System.Windows.Forms.DockStyle.Fill;
            Username_Textbox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Username_Textbox.Location = new System.Drawing.Point(72, 3);
            Username_Textbox.Name = "Username_Textbox";
            Username_Textbox.Size = new System.Drawing.Size(270, 23);
            Username_Textbox.TabIndex = 6;
            Username_Textbox.KeyPress += Username_Textbox_KeyPress;
            // 
            // Password_Textbox
            // 
            Password_Textbox.Dock = System.Windows.Forms.DockStyle.Fill;
            Password_Textbox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Password_Textbox.Location = new System.Drawing.Point(72, 40);
            Password_Textbox.Name = "Password_Textbox";
            Password_Textbox.Size = new System.Drawing.Size(270, 23);
            Password_Textbox.TabIndex = 7;
            Password_Textbox.UseSystemPasswordChar = true;
            Password_Textbox.KeyPress += Password_Textbox_KeyPress;
            // 
            // Buttons_TableLayoutPanel
            // 
            Buttons_TableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Buttons_TableLayoutPanel.AutoSize = true;
            Buttons_TableLayoutPanel.ColumnCount = 2;
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
            Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 0);
            Buttons_TableLayoutPanel.Location = new System.Drawing.Point(119, 98);
            Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            Buttons_TableLayoutPanel.RowCount = 1;
            Buttons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            Buttons_TableLayoutPanel.Size = new System.Drawing.Size(238, 49);
            Buttons_TableLayoutPanel.TabIndex = 8;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(Username_Label, 0, 0);
            tableLayoutPanel1.Controls.Add(Password_Label, 0, 1);
            tableLayoutPanel1.Controls.Add(Password_Textbox, 1, 1);
            tableLayoutPanel1.Controls.Add(Username_Textbox, 1, 0);
            tableLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Size = new System.Drawing.Size(345, 74);
            tableLayoutPanel1.TabIndex = 9;
            // 
            // LogonPrompt_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            ClientSize = new System.Drawing.Size(369, 159);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(Buttons_TableLayoutPanel);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(1000, 1000);
            MinimizeBox = false;
            Name = "LogonPrompt_Form";
            ShowIcon = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            Text = "Connect to Content Server...";
            TopMost = true;
            Shown += LogonDialog_Shown;
            Buttons_TableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Label Username_Label;
        private System.Windows.Forms.Label Password_Label;
        private System.Windows.Forms.TextBox Username_Textbox;
        private System.Windows.Forms.TextBox Password_Textbox;
        private System.Windows.Forms.TableLayoutPanel Buttons_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
