using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms
{
    partial class NotesEditor_Dialog : FenveTia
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotesEditor_Dialog));
            Main_TableLayoutPanel = new TableLayoutPanel();
            Buttons_FlowLayoutPanel = new FlowLayoutPanel();
            OK_Button = new Button();
            Cancel_Button = new Button();
            Notes_GroupBox = new GroupBox();
            Notes_TextBox = new TextBox();
            Main_TableLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Notes_GroupBox.SuspendLayout();
            SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 1);
            Main_TableLayoutPanel.Controls.Add(Notes_GroupBox, 0, 0);
            Main_TableLayoutPanel.Dock = DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.Padding = new Padding(3);
            Main_TableLayoutPanel.RowCount = 2;
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            Main_TableLayoutPanel.RowStyles.Add(new RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(466, 261);
            Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.Anchor = AnchorStyles.Right;
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(OK_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(268, 219);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(192, 36);
            Buttons_FlowLayoutPanel.TabIndex = 1;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // OK_Button
            // 
            OK_Button.AutoSize = true;
            OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OK_Button.Location = new System.Drawing.Point(3, 3);
            OK_Button.MinimumSize = new System.Drawing.Size(90, 30);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(90, 30);
            OK_Button.TabIndex = 0;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Cancel_Button
            // 
            Cancel_Button.AutoSize = true;
            Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Cancel_Button.Location = new System.Drawing.Point(99, 3);
            Cancel_Button.MinimumSize = new System.Drawing.Size(90, 30);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(90, 30);
            Cancel_Button.TabIndex = 1;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // Notes_GroupBox
            // 
            Notes_GroupBox.Controls.Add(Notes_TextBox);
            Notes_GroupBox.Dock = DockStyle.Fill;
            Notes_GroupBox.Location = new System.Drawing.Point(6, 6);
            Notes_GroupBox.Name = "Notes_GroupBox";
            Notes_GroupBox.Padding = new Padding(6);
            Notes_GroupBox.Size = new System.Drawing.Size(454, 207);
            Notes_GroupBox.TabIndex = 0;
            Notes_GroupBox.TabStop = false;
            Notes_GroupBox.Text = "Enter Notes for {0}";
            // 
            // Notes_TextBox
            // 
            Notes_TextBox.AcceptsReturn = true;
            Notes_TextBox.AcceptsTab = true;
            Notes_TextBox.Dock = DockStyle.Fill;
            Notes_TextBox.Location = new System.Drawing.Point(6, 19);
            Notes_TextBox.Multiline = true;
            Notes_TextBox.Name = "Notes_TextBox";
            Notes_TextBox.Size = new System.Drawing.Size(442, 182);
            Notes_TextBox.TabIndex = 0;
            // 
            // NotesEditor_Dialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(466, 261);
            Controls.Add(Main_TableLayoutPanel);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MinimizeBox = false;
            Name = "NotesEditor_Dialog";
            Text = "Notes";
            Shown += NotesEditor_Dialog_Shown;
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Notes_GroupBox.ResumeLayout(false);
            Notes_GroupBox.PerformLayout();
            ResumeLayout(false);

        }

        #endregion
        private TableLayoutPanel Main_TableLayoutPanel;
        private FlowLayoutPanel Buttons_FlowLayoutPanel;
        private Button OK_Button;
        private Button Cancel_Button;
        private GroupBox Notes_GroupBox;
        private TextBox Notes_TextBox;
    }
}
