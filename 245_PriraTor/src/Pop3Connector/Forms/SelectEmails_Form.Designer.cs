using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core.Environment;
using PriraTor.Connectors.Shared.Core;

namespace Pop3Connector.Forms
{
    public partial class SelectEmails_Form
    {
        private IContainer components;
        private TableLayoutPanel Main_TableLayoutPanel;
        private Button Refresh_Button;
        private ToolTip Main_ToolTip;
        private Button Cancel_Button;
        private Button OK_Button;
        private CheckBox SelectAll_CheckBox;
        private Pop3Connector.Forms.Controls.GrabHandleSplitContainer Emails_SplitContainer;
        private DataGridView AvailableEmails_DataGridView;
        private TableLayoutPanel EmailBodyPane_TableLayoutPanel;
        private WebBrowser HTMLMessage_WebBrowser;
        private TextBox EmailBody_TextBox;

        // Windows Form Designer generated code

        /// <summary>
        /// Initializes all of the components for the form
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectEmails_Form));
            this.Main_TableLayoutPanel = new TableLayoutPanel();
            this.Refresh_Button = new Button();
            this.Cancel_Button = new Button();
            this.OK_Button = new Button();
            this.SelectAll_CheckBox = new CheckBox();
            this.Emails_SplitContainer = new Pop3Connector.Forms.Controls.GrabHandleSplitContainer();
            this.AvailableEmails_DataGridView = new DataGridView();
            this.EmailBodyPane_TableLayoutPanel = new TableLayoutPanel();
            this.HTMLMessage_WebBrowser = new WebBrowser();
            this.EmailBody_TextBox = new TextBox();
            this.Main_ToolTip = new ToolTip();
            this.Main_TableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.Emails_SplitContainer)).BeginInit();
            this.Emails_SplitContainer.Panel1.SuspendLayout();
            this.Emails_SplitContainer.Panel2.SuspendLayout();
            this.Emails_SplitContainer.SuspendLayout();
            ((ISupportInitialize)(this.AvailableEmails_DataGridView)).BeginInit();
            this.EmailBodyPane_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.AutoSize = true;
            this.Main_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Main_TableLayoutPanel.ColumnCount = 4;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.Main_TableLayoutPanel.Controls.Add(this.Refresh_Button, 0, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.Cancel_Button, 3, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.OK_Button, 2, 2);
            this.Main_TableLayoutPanel.Controls.Add(this.SelectAll_CheckBox, 0, 1);
            this.Main_TableLayoutPanel.Controls.Add(this.Emails_SplitContainer, 0, 0);
            this.Main_TableLayoutPanel.Dock = DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 3;
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.Main_TableLayoutPanel.Size = new System.Drawing.Size(797, 493);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Refresh_Button
            // 
            this.Refresh_Button.Anchor = AnchorStyles.Left;
            this.Refresh_Button.AutoSize = true;
            this.Refresh_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Refresh_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Refresh_Button.Location = new System.Drawing.Point(3, 460);
            this.Refresh_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Refresh_Button.Name = "Refresh_Button";
            this.Refresh_Button.Size = new System.Drawing.Size(95, 30);
            this.Refresh_Button.TabIndex = 1;
            this.Refresh_Button.Text = "&Refresh";
            this.Main_ToolTip.SetToolTip(this.Refresh_Button, "Refresh the view of the list of emails available in the mailbox");
            this.Refresh_Button.UseVisualStyleBackColor = true;
            this.Refresh_Button.Click += new EventHandler(this.Refresh_Button_Click);
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.Anchor = AnchorStyles.Right;
            this.Cancel_Button.AutoSize = true;
            this.Cancel_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Cancel_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Cancel_Button.Location = new System.Drawing.Point(699, 460);
            this.Cancel_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new System.Drawing.Size(95, 30);
            this.Cancel_Button.TabIndex = 3;
            this.Cancel_Button.Text = "&Cancel";
            this.Main_ToolTip.SetToolTip(this.Cancel_Button, "Cancel out of this screen");
            this.Cancel_Button.UseVisualStyleBackColor = true;
            this.Cancel_Button.Click += new EventHandler(this.Cancel_Button_Click);
            // 
            // OK_Button
            // 
            this.OK_Button.Anchor = AnchorStyles.Right;
            this.OK_Button.AutoSize = true;
            this.OK_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.OK_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.OK_Button.Location = new System.Drawing.Point(598, 460);
            this.OK_Button.MinimumSize = new System.Drawing.Size(95, 30);
            this.OK_Button.Name = "OK_Button";
            this.OK_Button.Size = new System.Drawing.Size(95, 30);
            this.OK_Button.TabIndex = 2;
            this.OK_Button.Text = "&OK";
            this.Main_ToolTip.SetToolTip(this.OK_Button, "Start the download of the selected emails from the mailbox");
            this.OK_Button.UseVisualStyleBackColor = true;
            this.OK_Button.Click += new EventHandler(this.OK_Button_Click);
            // 
            // SelectAll_CheckBox
            // 
            this.SelectAll_CheckBox.Anchor = AnchorStyles.Left;
            this.SelectAll_CheckBox.AutoSize = true;
            this.SelectAll_CheckBox.Location = new System.Drawing.Point(3, 437);
            this.SelectAll_CheckBox.Margin = new Padding(3, 3, 80, 3);
            this.SelectAll_CheckBox.Name = "SelectAll_CheckBox";
            this.SelectAll_CheckBox.Size = new System.Drawing.Size(99, 17);
            this.SelectAll_CheckBox.TabIndex = 5;
            this.SelectAll_CheckBox.Text = "Select/Clear &All";
            this.Main_ToolTip.SetToolTip(this.SelectAll_CheckBox, "Check to select all or uncheck to clear all");
            this.SelectAll_CheckBox.UseVisualStyleBackColor = true;
            this.SelectAll_CheckBox.CheckedChanged += new EventHandler(this.SelectAll_CheckBox_CheckedChanged);
            // 
            // Emails_SplitContainer
            // 
            this.Main_TableLayoutPanel.SetColumnSpan(this.Emails_SplitContainer, 4);
            this.Emails_SplitContainer.Dock = DockStyle.Fill;
            this.Emails_SplitContainer.Location = new System.Drawing.Point(3, 3);
            this.Emails_SplitContainer.Name = "Emails_SplitContainer";
            this.Emails_SplitContainer.Orientation = Orientation.Horizontal;
            // 
            // Emails_SplitContainer.Panel1
            // 
            this.Emails_SplitContainer.Panel1.Controls.Add(this.AvailableEmails_DataGridView);
            // 
            // Emails_SplitContainer.Panel2
            // 
            this.Emails_SplitContainer.Panel2.Controls.Add(this.EmailBodyPane_TableLayoutPanel);
            this.Emails_SplitContainer.Size = new System.Drawing.Size(791, 428);
            this.Emails_SplitContainer.SplitterDistance = 263;
            this.Emails_SplitContainer.SplitterStyle = Pop3Connector.Forms.Controls.GrabHandleSplitContainer.SplitterStyles.HatchedBox;
            this.Emails_SplitContainer.SplitterWidth = 10;
            this.Emails_SplitContainer.TabIndex = 6;
            this.Emails_SplitContainer.ThumbColour = System.Drawing.SystemColors.ControlDark;
            this.Emails_SplitContainer.ThumbHatchStyle = HatchStyle.DarkUpwardDiagonal;
            this.Emails_SplitContainer.ThumbSize = 36;
            // 
            // AvailableEmails_DataGridView
            // 
            this.AvailableEmails_DataGridView.AllowUserToAddRows = false;
            this.AvailableEmails_DataGridView.AllowUserToDeleteRows = false;
            this.AvailableEmails_DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.AvailableEmails_DataGridView.Dock = DockStyle.Fill;
            this.AvailableEmails_DataGridView.Location = new System.Drawing.Point(0, 0);
            this.AvailableEmails_DataGridView.MultiSelect = false;
            this.AvailableEmails_DataGridView.Name = "AvailableEmails_DataGridView";
            this.AvailableEmails_DataGridView.RowHeadersVisible = false;
            this.AvailableEmails_DataGridView.Size = new System.Drawing.Size(791, 263);
            this.AvailableEmails_DataGridView.TabIndex = 7;
            this.AvailableEmails_DataGridView.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.AvailableEmails_DataGridView_ColumnHeaderMouseClick);
            this.AvailableEmails_DataGridView.SelectionChanged += new EventHandler(this.AvailableEmails_DataGridView_SelectionChanged);
            this.AvailableEmails_DataGridView.KeyDown += new KeyEventHandler(this.AvailableEmails_DataGridView_KeyDown);
            this.AvailableEmails_DataGridView.KeyPress += new KeyPressEventHandler(this.AvailableEmails_DataGridView_KeyPress);
            // 
            // EmailBodyPane_TableLayoutPanel
            //
            this.EmailBodyPane_TableLayoutPanel.AutoSize = true;
            this.EmailBodyPane_TableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.EmailBodyPane_TableLayoutPanel.ColumnCount = 2;
            this.EmailBodyPane_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 66.66666F));
            this.EmailBodyPane_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.EmailBodyPane_TableLayoutPanel.Controls.Add(this.HTMLMessage_WebBrowser, 0, 0);
            this.EmailBodyPane_TableLayoutPanel.Controls.Add(this.EmailBody_TextBox, 1, 0);
            this.EmailBodyPane_TableLayoutPanel.Dock = DockStyle.Fill;
            this.EmailBodyPane_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.EmailBodyPane_TableLayoutPanel.Name = "EmailBodyPane_TableLayoutPanel";
            this.EmailBodyPane_TableLayoutPanel.RowCount = 1;
            this.EmailBodyPane_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.EmailBodyPane_TableLayoutPanel.Size = new System.Drawing.Size(791, 155);
            this.EmailBodyPane_TableLayoutPanel.TabIndex = 0;
            // 
            // WebBrowser
            // 
            this.HTMLMessage_WebBrowser.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.HTMLMessage_WebBrowser.IsWebBrowserContextMenuEnabled = false;
            this.HTMLMessage_WebBrowser.Location = new System.Drawing.Point(3, 3);
            this.HTMLMessage_WebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.HTMLMessage_WebBrowser.Name = "HTMLMessage_WebBrowser";
            this.HTMLMessage_WebBrowser.Size = new System.Drawing.Size(521, 149);
            this.HTMLMessage_WebBrowser.TabIndex = 9;
            this.HTMLMessage_WebBrowser.Visible = false;
            // 
            // EmailBody_TextBox
            // 
            this.EmailBody_TextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.EmailBody_TextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.EmailBody_TextBox.Location = new System.Drawing.Point(530, 3);
            this.EmailBody_TextBox.Multiline = true;
            this.EmailBody_TextBox.Name = "EmailBody_TextBox";
            this.EmailBody_TextBox.ReadOnly = true;
            this.EmailBody_TextBox.ScrollBars = ScrollBars.Vertical;
            this.EmailBody_TextBox.Size = new System.Drawing.Size(258, 149);
            this.EmailBody_TextBox.TabIndex = 10;
            this.EmailBody_TextBox.Visible = false;
            // 
            // SelectEmails_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(803, 499);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(560, 219);
            this.Name = "SelectEmails_Form";
            this.Padding = new Padding(3);
            this.Text = "Select Emails";
            this.FormClosing += new FormClosingEventHandler(this.SelectEmails_Form_FormClosing);
            this.Shown += new EventHandler(this.SelectEmails_Form_Shown);
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            this.Emails_SplitContainer.Panel1.ResumeLayout(false);
            this.Emails_SplitContainer.Panel2.ResumeLayout(false);
            this.Emails_SplitContainer.Panel2.PerformLayout();
            ((ISupportInitialize)(this.Emails_SplitContainer)).EndInit();
            this.Emails_SplitContainer.ResumeLayout(false);
            ((ISupportInitialize)(this.AvailableEmails_DataGridView)).EndInit();
            this.EmailBodyPane_TableLayoutPanel.ResumeLayout(false);
            this.EmailBodyPane_TableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
