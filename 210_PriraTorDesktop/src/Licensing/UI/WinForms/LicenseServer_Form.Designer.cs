namespace PriraTor.Desktop.Licensing.UI.WinForms;

partial class LicenseServer_Form
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseServer_Form));
        Save_Button = new System.Windows.Forms.Button();
        Cancel_Button = new System.Windows.Forms.Button();
        ServerUrl_Label = new System.Windows.Forms.Label();
        ServerUrl_TextBox = new System.Windows.Forms.TextBox();
        Info_TextBox = new System.Windows.Forms.TextBox();
        GetInfo_Button = new System.Windows.Forms.Button();
        Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        Info_GroupBox = new System.Windows.Forms.GroupBox();
        HostDetails_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        TenantId_Label = new System.Windows.Forms.Label();
        TenantId_TextBox = new System.Windows.Forms.TextBox();
        ApiKey_Label = new System.Windows.Forms.Label();
        ApiKey_TextBox = new System.Windows.Forms.TextBox();
        flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        OpenAuthorityServerWebPage_Hyperlink = new PriraTor.Desktop.UI.WinForms.Controls.Hyperlink();
        Main_ToolTip = new System.Windows.Forms.ToolTip(components);
        Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        Buttons_FlowLayoutPanel.SuspendLayout();
        Info_GroupBox.SuspendLayout();
        HostDetails_TableLayoutPanel.SuspendLayout();
        flowLayoutPanel1.SuspendLayout();
        Main_TableLayoutPanel.SuspendLayout();
        SuspendLayout();
        // 
        // Save_Button
        // 
        Save_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        Save_Button.AutoSize = true;
        Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Save_Button.Location = new System.Drawing.Point(251, 4);
        Save_Button.Margin = new System.Windows.Forms.Padding(4);
        Save_Button.MinimumSize = new System.Drawing.Size(119, 38);
        Save_Button.Name = "Save_Button";
        Save_Button.Size = new System.Drawing.Size(119, 38);
        Save_Button.TabIndex = 0;
        Save_Button.Text = "&Save";
        Main_ToolTip.SetToolTip(Save_Button, "Save configuration and cllose");
        Save_Button.UseVisualStyleBackColor = true;
        Save_Button.Click += Save_Button_Click;
        // 
        // Cancel_Button
        // 
        Cancel_Button.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        Cancel_Button.AutoSize = true;
        Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Cancel_Button.Location = new System.Drawing.Point(378, 4);
        Cancel_Button.Margin = new System.Windows.Forms.Padding(4);
        Cancel_Button.MinimumSize = new System.Drawing.Size(119, 38);
        Cancel_Button.Name = "Cancel_Button";
        Cancel_Button.Size = new System.Drawing.Size(119, 38);
        Cancel_Button.TabIndex = 1;
        Cancel_Button.Text = "&Cancel";
        Main_ToolTip.SetToolTip(Cancel_Button, "Close without saving");
        Cancel_Button.UseVisualStyleBackColor = true;
        Cancel_Button.Click += Cancel_Button_Click;
        // 
        // ServerUrl_Label
        // 
        ServerUrl_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        ServerUrl_Label.AutoSize = true;
        ServerUrl_Label.Location = new System.Drawing.Point(4, 7);
        ServerUrl_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        ServerUrl_Label.Name = "ServerUrl_Label";
        ServerUrl_Label.Size = new System.Drawing.Size(144, 18);
        ServerUrl_Label.TabIndex = 0;
        ServerUrl_Label.Text = "License Server URL:";
        // 
        // ServerUrl_TextBox
        // 
        ServerUrl_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        ServerUrl_TextBox.Location = new System.Drawing.Point(203, 4);
        ServerUrl_TextBox.Margin = new System.Windows.Forms.Padding(4);
        ServerUrl_TextBox.Name = "ServerUrl_TextBox";
        ServerUrl_TextBox.Size = new System.Drawing.Size(294, 24);
        ServerUrl_TextBox.TabIndex = 1;
        ServerUrl_TextBox.TextChanged += ServerUrl_TextBox_TextChanged;
        Main_ToolTip.SetToolTip(ServerUrl_TextBox, resources.GetString("ServerUrl_TextBox.ToolTip"));
        // 
        // Info_TextBox
        // 
        Info_TextBox.BackColor = System.Drawing.SystemColors.Window;
        Info_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        Info_TextBox.Location = new System.Drawing.Point(4, 21);
        Info_TextBox.Margin = new System.Windows.Forms.Padding(4);
        Info_TextBox.Multiline = true;
        Info_TextBox.Name = "Info_TextBox";
        Info_TextBox.ReadOnly = true;
        Info_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        Info_TextBox.Size = new System.Drawing.Size(493, 225);
        Info_TextBox.TabIndex = 0;
        Info_TextBox.WordWrap = false;
        // 
        // GetInfo_Button
        // 
        GetInfo_Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        GetInfo_Button.AutoSize = true;
        GetInfo_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        GetInfo_Button.Location = new System.Drawing.Point(94, 4);
        GetInfo_Button.Margin = new System.Windows.Forms.Padding(4);
        GetInfo_Button.MinimumSize = new System.Drawing.Size(119, 38);
        GetInfo_Button.Name = "GetInfo_Button";
        GetInfo_Button.Size = new System.Drawing.Size(119, 38);
        GetInfo_Button.TabIndex = 6;
        GetInfo_Button.Text = "Get &Info";
        Main_ToolTip.SetToolTip(GetInfo_Button, "Display server information");
        GetInfo_Button.UseVisualStyleBackColor = true;
        GetInfo_Button.Click += GetInfo_Button_Click;
        // 
        // Buttons_FlowLayoutPanel
        // 
        Buttons_FlowLayoutPanel.AutoSize = true;
        Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Buttons_FlowLayoutPanel.Controls.Add(Cancel_Button);
        Buttons_FlowLayoutPanel.Controls.Add(Save_Button);
        Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(4, 412);
        Buttons_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
        Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(501, 46);
        Buttons_FlowLayoutPanel.TabIndex = 2;
        Buttons_FlowLayoutPanel.WrapContents = false;
        // 
        // Info_GroupBox
        // 
        Info_GroupBox.AutoSize = true;
        Info_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Info_GroupBox.Controls.Add(Info_TextBox);
        Info_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        Info_GroupBox.Location = new System.Drawing.Point(4, 154);
        Info_GroupBox.Margin = new System.Windows.Forms.Padding(4);
        Info_GroupBox.MinimumSize = new System.Drawing.Size(500, 188);
        Info_GroupBox.Name = "Info_GroupBox";
        Info_GroupBox.Padding = new System.Windows.Forms.Padding(4);
        Info_GroupBox.Size = new System.Drawing.Size(501, 250);
        Info_GroupBox.TabIndex = 1;
        Info_GroupBox.TabStop = false;
        Info_GroupBox.Text = "Info";
        // 
        // HostDetails_TableLayoutPanel
        // 
        HostDetails_TableLayoutPanel.AutoSize = true;
        HostDetails_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        HostDetails_TableLayoutPanel.ColumnCount = 2;
        HostDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 199F));
        HostDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        HostDetails_TableLayoutPanel.Controls.Add(ServerUrl_Label, 0, 0);
        HostDetails_TableLayoutPanel.Controls.Add(ServerUrl_TextBox, 1, 0);
        HostDetails_TableLayoutPanel.Controls.Add(TenantId_Label, 0, 3);
        HostDetails_TableLayoutPanel.Controls.Add(TenantId_TextBox, 1, 3);
        HostDetails_TableLayoutPanel.Controls.Add(ApiKey_Label, 0, 4);
        HostDetails_TableLayoutPanel.Controls.Add(ApiKey_TextBox, 1, 4);
        HostDetails_TableLayoutPanel.Controls.Add(flowLayoutPanel1, 0, 5);
        HostDetails_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        HostDetails_TableLayoutPanel.Location = new System.Drawing.Point(4, 4);
        HostDetails_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
        HostDetails_TableLayoutPanel.Name = "HostDetails_TableLayoutPanel";
        HostDetails_TableLayoutPanel.RowCount = 6;
        HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        HostDetails_TableLayoutPanel.Size = new System.Drawing.Size(501, 142);
        HostDetails_TableLayoutPanel.TabIndex = 0;
        // 
        // TenantId_Label
        // 
        TenantId_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        TenantId_Label.AutoSize = true;
        TenantId_Label.Location = new System.Drawing.Point(4, 39);
        TenantId_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        TenantId_Label.Name = "TenantId_Label";
        TenantId_Label.Size = new System.Drawing.Size(67, 18);
        TenantId_Label.TabIndex = 4;
        TenantId_Label.Text = "Client ID:";
        // 
        // TenantId_TextBox
        // 
        TenantId_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        TenantId_TextBox.Location = new System.Drawing.Point(203, 36);
        TenantId_TextBox.Margin = new System.Windows.Forms.Padding(4);
        TenantId_TextBox.Name = "TenantId_TextBox";
        TenantId_TextBox.Size = new System.Drawing.Size(294, 24);
        TenantId_TextBox.TabIndex = 1;
        Main_ToolTip.SetToolTip(TenantId_TextBox, "The Client ID for claiming license from cloud server, this should be left blank for on-premise licensing.");
        // 
        // ApiKey_Label
        // 
        ApiKey_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        ApiKey_Label.AutoSize = true;
        ApiKey_Label.Location = new System.Drawing.Point(4, 71);
        ApiKey_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        ApiKey_Label.Name = "ApiKey_Label";
        ApiKey_Label.Size = new System.Drawing.Size(59, 18);
        ApiKey_Label.TabIndex = 7;
        ApiKey_Label.Text = "API Key";
        // 
        // ApiKey_TextBox
        // 
        ApiKey_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        ApiKey_TextBox.Location = new System.Drawing.Point(203, 68);
        ApiKey_TextBox.Margin = new System.Windows.Forms.Padding(4);
        ApiKey_TextBox.Name = "ApiKey_TextBox";
        ApiKey_TextBox.Size = new System.Drawing.Size(294, 24);
        ApiKey_TextBox.TabIndex = 1;
        // 
        // flowLayoutPanel1
        // 
        flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Right;
        flowLayoutPanel1.AutoSize = true;
        flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        HostDetails_TableLayoutPanel.SetColumnSpan(flowLayoutPanel1, 2);
        flowLayoutPanel1.Controls.Add(OpenAuthorityServerWebPage_Hyperlink);
        flowLayoutPanel1.Controls.Add(GetInfo_Button);
        flowLayoutPanel1.Location = new System.Drawing.Point(284, 96);
        flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
        flowLayoutPanel1.Name = "flowLayoutPanel1";
        flowLayoutPanel1.Size = new System.Drawing.Size(217, 46);
        flowLayoutPanel1.TabIndex = 8;
        // 
        // OpenAuthorityServerWebPage_Hyperlink
        // 
        OpenAuthorityServerWebPage_Hyperlink.Anchor = System.Windows.Forms.AnchorStyles.Left;
        OpenAuthorityServerWebPage_Hyperlink.AutoSize = true;
        OpenAuthorityServerWebPage_Hyperlink.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline);
        OpenAuthorityServerWebPage_Hyperlink.Location = new System.Drawing.Point(4, 14);
        OpenAuthorityServerWebPage_Hyperlink.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        OpenAuthorityServerWebPage_Hyperlink.Name = "OpenAuthorityServerWebPage_Hyperlink";
        OpenAuthorityServerWebPage_Hyperlink.Size = new System.Drawing.Size(82, 18);
        OpenAuthorityServerWebPage_Hyperlink.TabIndex = 7;
        OpenAuthorityServerWebPage_Hyperlink.TabStop = true;
        OpenAuthorityServerWebPage_Hyperlink.Text = "EAS Admin";
        OpenAuthorityServerWebPage_Hyperlink.Click += OpenAuthorityServerWebPage_Hyperlink_Click;
        // 
        // Main_TableLayoutPanel
        // 
        Main_TableLayoutPanel.AutoSize = true;
        Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        Main_TableLayoutPanel.ColumnCount = 1;
        Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.Controls.Add(HostDetails_TableLayoutPanel, 0, 0);
        Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 2);
        Main_TableLayoutPanel.Controls.Add(Info_GroupBox, 0, 1);
        Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        Main_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
        Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        Main_TableLayoutPanel.RowCount = 3;
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        Main_TableLayoutPanel.Size = new System.Drawing.Size(509, 462);
        Main_TableLayoutPanel.TabIndex = 0;
        // 
        // LicenseServer_Form
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        ClientSize = new System.Drawing.Size(509, 462);
        Controls.Add(Main_TableLayoutPanel);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        Margin = new System.Windows.Forms.Padding(4);
        MinimumSize = new System.Drawing.Size(524, 416);
        Name = "LicenseServer_Form";
        Text = "License Server Configuration";
        Buttons_FlowLayoutPanel.ResumeLayout(false);
        Buttons_FlowLayoutPanel.PerformLayout();
        Info_GroupBox.ResumeLayout(false);
        Info_GroupBox.PerformLayout();
        HostDetails_TableLayoutPanel.ResumeLayout(false);
        HostDetails_TableLayoutPanel.PerformLayout();
        flowLayoutPanel1.ResumeLayout(false);
        flowLayoutPanel1.PerformLayout();
        Main_TableLayoutPanel.ResumeLayout(false);
        Main_TableLayoutPanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Button Save_Button;
    private System.Windows.Forms.Button Cancel_Button;
    private System.Windows.Forms.Label ServerUrl_Label;
    private System.Windows.Forms.TextBox ServerUrl_TextBox;
    private System.Windows.Forms.TextBox Info_TextBox;
    private System.Windows.Forms.Button GetInfo_Button;
    private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
    private System.Windows.Forms.GroupBox Info_GroupBox;
    private System.Windows.Forms.ToolTip Main_ToolTip;
    private System.Windows.Forms.TableLayoutPanel HostDetails_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.Label TenantId_Label;
    private System.Windows.Forms.TextBox TenantId_TextBox;
    private System.Windows.Forms.Label ApiKey_Label;
    private System.Windows.Forms.TextBox ApiKey_TextBox;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private PriraTor.Desktop.UI.WinForms.Controls.Hyperlink OpenAuthorityServerWebPage_Hyperlink;
}
