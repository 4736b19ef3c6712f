namespace PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms
{
    partial class ChooseFromList_Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseFromList_Form));
            OK_Button = new System.Windows.Forms.Button();
            Cancel_Button = new System.Windows.Forms.Button();
            Reset_Button = new System.Windows.Forms.Button();
            Main_Groupbox = new System.Windows.Forms.GroupBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            NodesList_TreeView = new System.Windows.Forms.TreeView();
            Search_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Search_Text = new System.Windows.Forms.TextBox();
            Search_Label = new System.Windows.Forms.Label();
            Buttons_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Main_Groupbox.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            Search_TableLayoutPanel.SuspendLayout();
            Buttons_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // OK_Button
            // 
            OK_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            OK_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            OK_Button.Location = new System.Drawing.Point(3, 3);
            OK_Button.Margin = new System.Windows.Forms.Padding(3, 3, 3, 7);
            OK_Button.Name = "OK_Button";
            OK_Button.Size = new System.Drawing.Size(90, 30);
            OK_Button.TabIndex = 3;
            OK_Button.Text = "&OK";
            OK_Button.UseVisualStyleBackColor = true;
            OK_Button.Click += OK_Button_Click;
            // 
            // Cancel_Button
            // 
            Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Cancel_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Cancel_Button.Location = new System.Drawing.Point(99, 3);
            Cancel_Button.Margin = new System.Windows.Forms.Padding(3, 3, 3, 7);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new System.Drawing.Size(90, 30);
            Cancel_Button.TabIndex = 4;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;
            // 
            // Reset_Button
            // 
            Reset_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            Reset_Button.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Reset_Button.Location = new System.Drawing.Point(7, 354);
            Reset_Button.Margin = new System.Windows.Forms.Padding(3, 3, 3, 7);
            Reset_Button.Name = "Reset_Button";
            Reset_Button.Size = new System.Drawing.Size(90, 30);
            Reset_Button.TabIndex = 2;
            Reset_Button.Text = "&Reset";
            Reset_Button.UseVisualStyleBackColor = true;
            Reset_Button.Click += Reset_Button_Click;
            // 
            // Main_Groupbox
            // 
            Main_Groupbox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            Main_Groupbox.Controls.Add(tableLayoutPanel1);
            Main_Groupbox.Controls.Add(Reset_Button);
            Main_Groupbox.Controls.Add(Buttons_TableLayoutPanel);
            Main_Groupbox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Main_Groupbox.Location = new System.Drawing.Point(10, 10);
            Main_Groupbox.Margin = new System.Windows.Forms.Padding(0);
            Main_Groupbox.Name = "Main_Groupbox";
            Main_Groupbox.Size = new System.Drawing.Size(369, 397);
            Main_Groupbox.TabIndex = 0;
            Main_Groupbox.TabStop = false;
            Main_Groupbox.Text = "Choose item from list";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(NodesList_TreeView, 0, 1);
            tableLayoutPanel1.Controls.Add(Search_TableLayoutPanel, 0, 0);
            tableLayoutPanel1.Location = new System.Drawing.Point(7, 22);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(353, 323);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // NodesList_TreeView
            // 
            NodesList_TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            NodesList_TreeView.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            NodesList_TreeView.FullRowSelect = true;
            NodesList_TreeView.HideSelection = false;
            NodesList_TreeView.LineColor = System.Drawing.Color.SlateGray;
            NodesList_TreeView.Location = new System.Drawing.Point(3, 41);
            NodesList_TreeView.Name = "NodesList_TreeView";
            NodesList_TreeView.ShowLines = false;
            NodesList_TreeView.ShowPlusMinus = false;
            NodesList_TreeView.ShowRootLines = false;
            NodesList_TreeView.Size = new System.Drawing.Size(347, 279);
            NodesList_TreeView.TabIndex = 1;
            NodesList_TreeView.AfterSelect += NodesList_TreeView_AfterSelect;
            NodesList_TreeView.KeyPress += NodesList_TreeView_KeyPress;
            // 
            // Search_TableLayoutPanel
            // 
            Search_TableLayoutPanel.ColumnCount = 2;
            Search_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            Search_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Search_TableLayoutPanel.Controls.Add(Search_Text, 1, 0);
            Search_TableLayoutPanel.Controls.Add(Search_Label, 0, 0);
            Search_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            Search_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            Search_TableLayoutPanel.Name = "Search_TableLayoutPanel";
            Search_TableLayoutPanel.RowCount = 1;
            Search_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Search_TableLayoutPanel.Size = new System.Drawing.Size(347, 32);
            Search_TableLayoutPanel.TabIndex = 0;
            // 
            // Search_Text
            // 
            Search_Text.Dock = System.Windows.Forms.DockStyle.Top;
            Search_Text.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Search_Text.Location = new System.Drawing.Point(54, 3);
            Search_Text.Name = "Search_Text";
            Search_Text.Size = new System.Drawing.Size(290, 23);
            Search_Text.TabIndex = 0;
            Search_Text.TextChanged += Search_Text_TextChanged;
            Search_Text.KeyPress += Search_Text_KeyPress;
            // 
            // Search_Label
            // 
            Search_Label.Anchor = System.Windows.Forms.AnchorStyles.None;
            Search_Label.AutoSize = true;
            Search_Label.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Search_Label.Location = new System.Drawing.Point(3, 8);
            Search_Label.Name = "Search_Label";
            Search_Label.Size = new System.Drawing.Size(45, 15);
            Search_Label.TabIndex = 0;
            Search_Label.Text = "Search:";
            // 
            // Buttons_TableLayoutPanel
            // 
            Buttons_TableLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            Buttons_TableLayoutPanel.AutoSize = true;
            Buttons_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_TableLayoutPanel.ColumnCount = 2;
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            Buttons_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            Buttons_TableLayoutPanel.Controls.Add(OK_Button, 0, 0);
            Buttons_TableLayoutPanel.Controls.Add(Cancel_Button, 1, 0);
            Buttons_TableLayoutPanel.Location = new System.Drawing.Point(168, 351);
            Buttons_TableLayoutPanel.Name = "Buttons_TableLayoutPanel";
            Buttons_TableLayoutPanel.RowCount = 1;
            Buttons_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Buttons_TableLayoutPanel.Size = new System.Drawing.Size(192, 40);
            Buttons_TableLayoutPanel.TabIndex = 9;
            // 
            // ChooseFromList_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(390, 418);
            Controls.Add(Main_Groupbox);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MinimumSize = new System.Drawing.Size(406, 456);
            Name = "ChooseFromList_Form";
            ShowInTaskbar = false;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            Text = "ChooseFromList";
            Shown += ChooseFromList_Form_Shown;
            Main_Groupbox.ResumeLayout(false);
            Main_Groupbox.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            Search_TableLayoutPanel.ResumeLayout(false);
            Search_TableLayoutPanel.PerformLayout();
            Buttons_TableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button OK_Button;
        private System.Windows.Forms.Button Cancel_Button;
        private System.Windows.Forms.Button Reset_Button;
        private System.Windows.Forms.GroupBox Main_Groupbox;
        private System.Windows.Forms.TableLayoutPanel Search_TableLayoutPanel;
        private System.Windows.Forms.TextBox Search_Text;
        private System.Windows.Forms.Label Search_Label;
        private System.Windows.Forms.TableLayoutPanel Buttons_TableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TreeView NodesList_TreeView;
    }
}
