/*
 * Edits the license server URL, client ID and API key held in the app config and lets the user
 * probe that server before saving. ShowLicenseServerDialog hands SetupForm to ShowOIDialog, and
 * SetupForm copies the config values into the text boxes. Save copies them back and writes the
 * settings file. Get Info builds a license client from the boxes' current text, then asks it for
 * server info, build version and a license file, in that order, writing each step into the
 * read-only Info box. Editing the URL turns the client ID and API key fields on or off.
 */
namespace PriraTor.Desktop.Dialogs;

using AppContext = PriraTor.Core.Common.AppContext;

using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;

using Microsoft.Extensions.Logging;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using PriraTor.AuthorityServer.Client;

class LicenseServer_Form : FenveTia
{
    /// <summary>
    /// True only while SetupForm fills the text boxes, so the URL TextChanged handler skips its
    /// refresh; SetupForm makes that call itself once all three boxes are set.
    /// </summary>
    bool _isLoading;
    // ReSharper disable once InconsistentNaming
    private IContainer components;
    private Button Save_Button;
    private Button Cancel_Button;
    private Label ServerUrl_Label;
    private TextBox ServerUrl_TextBox;
    private TextBox Info_TextBox;
    private Button GetInfo_Button;
    private FlowLayoutPanel Buttons_FlowLayoutPanel;
    private GroupBox Info_GroupBox;
    private ToolTip Main_ToolTip;
    private TableLayoutPanel HostDetails_TableLayoutPanel;
    private TableLayoutPanel Main_TableLayoutPanel;
    private Label TenantId_Label;
    private TextBox TenantId_TextBox;
    private Label ApiKey_Label;
    private TextBox ApiKey_TextBox;
    private FlowLayoutPanel flowLayoutPanel1;
    private Controls.Hyperlink OpenAuthorityServerWebPage_Hyperlink;

    public LicenseServer_Form(AppContext app_context, ILogger logger)
        : base(app_context, logger)
    {
        InitializeComponent();
    }

    public DialogResult ShowLicenseServerDialog(IWin32Window owner)
    {
        return ShowOIDialog(owner, SetupForm);
    }

    /// <summary>
    /// Returns false after logging if filling the controls throws; the result is passed back
    /// through ShowOIDialog.
    /// </summary>
    private bool SetupForm()
    {
        _isLoading = true;

        try
        {
            Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - License Server Configuration";

            // set ui state
            ServerUrl_TextBox.Text = _appContext.AppConfig.LicenseServerUrl;
            ApiKey_TextBox.Text = _appContext.AppConfig.LicenseServerApiKey;
            TenantId_TextBox.Text = _appContext.AppConfig.LicenseServerTenantId;

            EnableDisableHttpLicenseOptions();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
            return false;
        }
        finally
        {
            // Reset in finally so a failed setup still leaves later URL edits able to toggle the
            // fields.
            _isLoading = false;
        }
    }

    private void Cancel_Button_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Writes the box text as typed into the config before SerialiseAndSaveAppSettings persists it;
    /// Cancel only closes, so nothing changed in the boxes reaches the config.
    /// </summary>
    private void Save_Button_Click(object sender, EventArgs e)
    {
        // set config properties from ui
        _appContext.AppConfig.LicenseServerUrl = ServerUrl_TextBox.Text;
        _appContext.AppConfig.LicenseServerApiKey = ApiKey_TextBox.Text;
        _appContext.AppConfig.LicenseServerTenantId = TenantId_TextBox.Text;

        // save config file
        _appContext.SerialiseAndSaveAppSettings(_logger);

        Close();
    }

    void GetInfo_Button_Click(object sender, EventArgs e)
    {
        // Clears output from any earlier Get Info run so each run's report stands alone.
        Info_TextBox.Clear();
        AppendOutputControl("Getting licensing server info...");
        AppendOutputControl(String.Empty, false);

        // check url is valid url
        if (!Uri.TryCreate(ServerUrl_TextBox.Text, UriKind.Absolute, out var server_url))
        {
            AppendOutputControl("A valid server url is required.");
            Cursor = Cursors.Default;
            return;
        }

        var api_key = ApiKey_TextBox.Text;
        var client_id = TenantId_TextBox.Text;  
        
        // Client ID and API key go in even when their boxes are disabled; CreateLicenseClient
        // decides the client type, which is checked against HttpLicenseClient below.
        var endpoint_opts = new AuthorityServerEndpointOptions(server_url, client_id, api_key);

        // Both the wait cursor and the client are disposed when this block ends, including through
        // the return after the license step.
        using (new ShowWaitCursor(this, _logger))
        using (var license_client = endpoint_opts.CreateLicenseClient(_logger))
        {
            var server_info = license_client.GetServerInfo();
            if (server_info.Success)
            {
                var info = server_info.Value!;
                AppendOutputControl("Server Info", false);
                AppendOutputControl("-----------", false);
                AppendOutputControl("Server name: " + info.ServerName);
                AppendOutputControl($"License server port: {info.LicenseServerPort}");
                AppendOutputControl("Web server scheme: " + info.WebServerScheme);
                AppendOutputControl($"Web server port: {info.WebServerPort}");


                AppendOutputControl(String.Empty, false);

                AppendOutputControl("Getting server version...");

                var version_check = license_client.DetermineAuthorityServerBuildVersion(_logger);
                // A failed version lookup is shown as "Unknown", but version_check is kept for the
                // HTTP licensing check below.
                var build_version = version_check.Success ? version_check.Value.ToString() : "Unknown";
                AppendOutputControl("Server Version: " + build_version);

                AppendOutputControl(String.Empty, false);

                AppendOutputControl("Attempting to find license... ");

                var license = license_client.GetFile();
                if (license.Success)
                {
                    AppendOutputControl("Result: Ok");
                }
                else
                {
                    AppendOutputControl("Result: Fail");
                    AppendOutputControl("Error: " + license.ErrorMessage);

                    // Only an HTTP client gets an extra explanation for a failed license: a known
                    // version too old for HTTP licensing, or a version that could not be read at
                    // all.
                    if (license_client is HttpLicenseClient)
                    {
                        if (version_check.Success)
                        {
                            if (!AuthorityServerUtil.AuthorityServerSupportsHttpLicensing(version_check.Value))
                            {
                                LoggingNotification.LogWarningAndShowUser("The version of Authority Server in use does not support HTTP licensing. Please upgrade to a newer version to use this functionality.");
                            }
                        }
                        else
                        {
                            LoggingNotification.LogWarningAndShowUser("Unable to check Authority Server version to determine if HTTP licensing is supported.\n\nError=" + version_check.ErrorMessage);
                        }
                    }
                }

                return;
            }

            // Reached only when server info failed, so the version and license steps are skipped.
            AppendOutputControl("Error: " + server_info.ErrorMessage);
        }
    }

    void ServerUrl_TextBox_TextChanged(object sender, EventArgs e)
    {
        if (!_isLoading)
        {
            EnableDisableHttpLicenseOptions();
        }
    }

    void EnableDisableHttpLicenseOptions()
    {
        Uri.TryCreate(ServerUrl_TextBox.Text, UriKind.Absolute, out var server_url);

        var enabled = server_url?.Scheme.ToLower() switch
        {
            "http" => true, 
            "https" => true, 
            _ => false
        };

        TenantId_Label.Enabled = enabled;
        TenantId_TextBox.Enabled = enabled;

        ApiKey_Label.Enabled = enabled;
        ApiKey_TextBox.Enabled = enabled;
    }

    void OpenAuthorityServerWebPage_Hyperlink_Click(object sender, EventArgs e)
    {
        try
        {
            var server_url = ServerUrl_TextBox.Text;
            var api_key = ApiKey_TextBox.Text;
            var client_id = TenantId_TextBox.Text;

            // Passes the raw URL string, unlike Get Info, which parses it first. Any exception
            // thrown here is caught below and only logged.
            var endpoint_opts = new AuthorityServerEndpointOptions(server_url, client_id, api_key);

            using (var license_client = endpoint_opts.CreateLicenseClient(_logger))
            {
                var web_url = license_client.DiscoverWebServerUrl();
                if (web_url.Success)
                {
                    var url = web_url.Value.ToString();
                    _logger.LogInformation("Opening Authority Server in default web browser. Url=" + url);
                    // UseShellExecute lets the shell open the URL in the default browser instead
                    // of treating it as a program to run.
                    Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                    return;
                }

                LoggingNotification.LogWarningAndShowUser("Unable to display Authority Server status page, could not discover web server URL.");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, ex.ToString());
        }
    }

    /// <summary>
    /// The components container owns the ToolTip, so disposing it releases the tooltip as well.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// HostDetails rows 1 and 2 hold no controls and autosize to nothing. Buttons flow right to
    /// left, so Cancel, added first, sits rightmost. Main row 1 is sized at 100 percent, so the
    /// Info group takes any extra height.
    /// </summary>
    void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseServer_Form));
        this.Save_Button = new System.Windows.Forms.Button();
        this.Cancel_Button = new System.Windows.Forms.Button();
        this.ServerUrl_Label = new System.Windows.Forms.Label();
        this.ServerUrl_TextBox = new System.Windows.Forms.TextBox();
        this.Info_TextBox = new System.Windows.Forms.TextBox();
        this.GetInfo_Button = new System.Windows.Forms.Button();
        this.Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
        this.Info_GroupBox = new System.Windows.Forms.GroupBox();
        this.HostDetails_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.TenantId_Label = new System.Windows.Forms.Label();
        this.TenantId_TextBox = new System.Windows.Forms.TextBox();
        this.ApiKey_Label = new System.Windows.Forms.Label();
        this.ApiKey_TextBox = new System.Windows.Forms.TextBox();
        this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        this.OpenAuthorityServerWebPage_Hyperlink = new PriraTor.Desktop.Controls.Hyperlink();
        this.Main_ToolTip = new System.Windows.Forms.ToolTip(this.components);
        this.Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.Buttons_FlowLayoutPanel.SuspendLayout();
        this.Info_GroupBox.SuspendLayout();
        this.HostDetails_TableLayoutPanel.SuspendLayout();
        this.flowLayoutPanel1.SuspendLayout();
        this.Main_TableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // Save_Button
        // 
        this.Save_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.Save_Button.AutoSize = true;
        this.Save_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Save_Button.Location = new System.Drawing.Point(251, 4);
        this.Save_Button.Margin = new System.Windows.Forms.Padding(4);
        this.Save_Button.MinimumSize = new System.Drawing.Size(119, 38);
        this.Save_Button.Name = "Save_Button";
        this.Save_Button.Size = new System.Drawing.Size(119, 38);
        this.Save_Button.TabIndex = 0;
        this.Save_Button.Text = "&Save";
        this.Main_ToolTip.SetToolTip(this.Save_Button, "Save configuration and cllose");
        this.Save_Button.UseVisualStyleBackColor = true;
        this.Save_Button.Click += new System.EventHandler(this.Save_Button_Click);
        // 
        // Cancel_Button
        // 
        this.Cancel_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.Cancel_Button.AutoSize = true;
        this.Cancel_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Cancel_Button.Location = new System.Drawing.Point(378, 4);
        this.Cancel_Button.Margin = new System.Windows.Forms.Padding(4);
        this.Cancel_Button.MinimumSize = new System.Drawing.Size(119, 38);
        this.Cancel_Button.Name = "Cancel_Button";
        this.Cancel_Button.Size = new System.Drawing.Size(119, 38);
        this.Cancel_Button.TabIndex = 1;
        this.Cancel_Button.Text = "&Cancel";
        this.Main_ToolTip.SetToolTip(this.Cancel_Button, "Close without saving");
        this.Cancel_Button.UseVisualStyleBackColor = true;
        this.Cancel_Button.Click += new System.EventHandler(this.Cancel_Button_Click);
        // 
        // ServerUrl_Label
        // 
        this.ServerUrl_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.ServerUrl_Label.AutoSize = true;
        this.ServerUrl_Label.Location = new System.Drawing.Point(4, 7);
        this.ServerUrl_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.ServerUrl_Label.Name = "ServerUrl_Label";
        this.ServerUrl_Label.Size = new System.Drawing.Size(144, 18);
        this.ServerUrl_Label.TabIndex = 0;
        this.ServerUrl_Label.Text = "License Server URL:";
        // 
        // ServerUrl_TextBox
        // 
        this.ServerUrl_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.ServerUrl_TextBox.Location = new System.Drawing.Point(203, 4);
        this.ServerUrl_TextBox.Margin = new System.Windows.Forms.Padding(4);
        this.ServerUrl_TextBox.Name = "ServerUrl_TextBox";
        this.ServerUrl_TextBox.Size = new System.Drawing.Size(294, 24);
        this.ServerUrl_TextBox.TabIndex = 1;
        this.ServerUrl_TextBox.TextChanged += new System.EventHandler(this.ServerUrl_TextBox_TextChanged);
        this.Main_ToolTip.SetToolTip(this.ServerUrl_TextBox, resources.GetString("ServerUrl_TextBox.ToolTip"));
        // 
        // Info_TextBox
        // 
        this.Info_TextBox.BackColor = System.Drawing.SystemColors.Window;
        this.Info_TextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Info_TextBox.Location = new System.Drawing.Point(4, 21);
        this.Info_TextBox.Margin = new System.Windows.Forms.Padding(4);
        this.Info_TextBox.Multiline = true;
        this.Info_TextBox.Name = "Info_TextBox";
        this.Info_TextBox.ReadOnly = true;
        this.Info_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        this.Info_TextBox.Size = new System.Drawing.Size(493, 225);
        this.Info_TextBox.TabIndex = 0;
        this.Info_TextBox.WordWrap = false;
        // 
        // GetInfo_Button
        // 
        this.GetInfo_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.GetInfo_Button.AutoSize = true;
        this.GetInfo_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.GetInfo_Button.Location = new System.Drawing.Point(94, 4);
        this.GetInfo_Button.Margin = new System.Windows.Forms.Padding(4);
        this.GetInfo_Button.MinimumSize = new System.Drawing.Size(119, 38);
        this.GetInfo_Button.Name = "GetInfo_Button";
        this.GetInfo_Button.Size = new System.Drawing.Size(119, 38);
        this.GetInfo_Button.TabIndex = 6;
        this.GetInfo_Button.Text = "Get &Info";
        this.Main_ToolTip.SetToolTip(this.GetInfo_Button, "Display server information");
        this.GetInfo_Button.UseVisualStyleBackColor = true;
        this.GetInfo_Button.Click += new System.EventHandler(this.GetInfo_Button_Click);
        // 
        // Buttons_FlowLayoutPanel
        // 
        this.Buttons_FlowLayoutPanel.AutoSize = true;
        this.Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Buttons_FlowLayoutPanel.Controls.Add(this.Cancel_Button);
        this.Buttons_FlowLayoutPanel.Controls.Add(this.Save_Button);
        this.Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        this.Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(4, 412);
        this.Buttons_FlowLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
        this.Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
        this.Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(501, 46);
        this.Buttons_FlowLayoutPanel.TabIndex = 2;
        this.Buttons_FlowLayoutPanel.WrapContents = false;
        // 
        // Info_GroupBox
        // 
        this.Info_GroupBox.AutoSize = true;
        this.Info_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Info_GroupBox.Controls.Add(this.Info_TextBox);
        this.Info_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Info_GroupBox.Location = new System.Drawing.Point(4, 154);
        this.Info_GroupBox.Margin = new System.Windows.Forms.Padding(4);
        this.Info_GroupBox.MinimumSize = new System.Drawing.Size(500, 188);
        this.Info_GroupBox.Name = "Info_GroupBox";
        this.Info_GroupBox.Padding = new System.Windows.Forms.Padding(4);
        this.Info_GroupBox.Size = new System.Drawing.Size(501, 250);
        this.Info_GroupBox.TabIndex = 1;
        this.Info_GroupBox.TabStop = false;
        this.Info_GroupBox.Text = "Info";
        // 
        // HostDetails_TableLayoutPanel
        // 
        this.HostDetails_TableLayoutPanel.AutoSize = true;
        this.HostDetails_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.HostDetails_TableLayoutPanel.ColumnCount = 2;
        this.HostDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 199F));
        this.HostDetails_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.HostDetails_TableLayoutPanel.Controls.Add(this.ServerUrl_Label, 0, 0);
        this.HostDetails_TableLayoutPanel.Controls.Add(this.ServerUrl_TextBox, 1, 0);
        this.HostDetails_TableLayoutPanel.Controls.Add(this.TenantId_Label, 0, 3);
        this.HostDetails_TableLayoutPanel.Controls.Add(this.TenantId_TextBox, 1, 3);
        this.HostDetails_TableLayoutPanel.Controls.Add(this.ApiKey_Label, 0, 4);
        this.HostDetails_TableLayoutPanel.Controls.Add(this.ApiKey_TextBox, 1, 4);
        this.HostDetails_TableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 5);
        this.HostDetails_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.HostDetails_TableLayoutPanel.Location = new System.Drawing.Point(4, 4);
        this.HostDetails_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
        this.HostDetails_TableLayoutPanel.Name = "HostDetails_TableLayoutPanel";
        this.HostDetails_TableLayoutPanel.RowCount = 6;
        this.HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.HostDetails_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.HostDetails_TableLayoutPanel.Size = new System.Drawing.Size(501, 142);
        this.HostDetails_TableLayoutPanel.TabIndex = 0;
        // 
        // TenantId_Label
        // 
        this.TenantId_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.TenantId_Label.AutoSize = true;
        this.TenantId_Label.Location = new System.Drawing.Point(4, 39);
        this.TenantId_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.TenantId_Label.Name = "TenantId_Label";
        this.TenantId_Label.Size = new System.Drawing.Size(67, 18);
        this.TenantId_Label.TabIndex = 4;
        this.TenantId_Label.Text = "Client ID:";
        // 
        // TenantId_TextBox
        // 
        this.TenantId_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.TenantId_TextBox.Location = new System.Drawing.Point(203, 36);
        this.TenantId_TextBox.Margin = new System.Windows.Forms.Padding(4);
        this.TenantId_TextBox.Name = "TenantId_TextBox";
        this.TenantId_TextBox.Size = new System.Drawing.Size(294, 24);
        this.TenantId_TextBox.TabIndex = 1;
        this.Main_ToolTip.SetToolTip(this.TenantId_TextBox, "The Client ID for claiming license from cloud server, this should be left blank for on-premise licensing.");
        // 
        // ApiKey_Label
        // 
        this.ApiKey_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.ApiKey_Label.AutoSize = true;
        this.ApiKey_Label.Location = new System.Drawing.Point(4, 71);
        this.ApiKey_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.ApiKey_Label.Name = "ApiKey_Label";
        this.ApiKey_Label.Size = new System.Drawing.Size(59, 18);
        this.ApiKey_Label.TabIndex = 7;
        this.ApiKey_Label.Text = "API Key";
        // 
        // ApiKey_TextBox
        // 
        this.ApiKey_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.ApiKey_TextBox.Location = new System.Drawing.Point(203, 68);
        this.ApiKey_TextBox.Margin = new System.Windows.Forms.Padding(4);
        this.ApiKey_TextBox.Name = "ApiKey_TextBox";
        this.ApiKey_TextBox.Size = new System.Drawing.Size(294, 24);
        this.ApiKey_TextBox.TabIndex = 1;
        // 
        // flowLayoutPanel1
        // 
        this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.flowLayoutPanel1.AutoSize = true;
        this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.HostDetails_TableLayoutPanel.SetColumnSpan(this.flowLayoutPanel1, 2);
        this.flowLayoutPanel1.Controls.Add(this.OpenAuthorityServerWebPage_Hyperlink);
        this.flowLayoutPanel1.Controls.Add(this.GetInfo_Button);
        this.flowLayoutPanel1.Location = new System.Drawing.Point(284, 96);
        this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
        this.flowLayoutPanel1.Name = "flowLayoutPanel1";
        this.flowLayoutPanel1.Size = new System.Drawing.Size(217, 46);
        this.flowLayoutPanel1.TabIndex = 8;
        // 
        // OpenAuthorityServerWebPage_Hyperlink
        // 
        this.OpenAuthorityServerWebPage_Hyperlink.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.OpenAuthorityServerWebPage_Hyperlink.AutoSize = true;
        this.OpenAuthorityServerWebPage_Hyperlink.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline);
        this.OpenAuthorityServerWebPage_Hyperlink.Location = new System.Drawing.Point(4, 14);
        this.OpenAuthorityServerWebPage_Hyperlink.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        this.OpenAuthorityServerWebPage_Hyperlink.Name = "OpenAuthorityServerWebPage_Hyperlink";
        this.OpenAuthorityServerWebPage_Hyperlink.Size = new System.Drawing.Size(82, 18);
        this.OpenAuthorityServerWebPage_Hyperlink.TabIndex = 7;
        this.OpenAuthorityServerWebPage_Hyperlink.TabStop = true;
        this.OpenAuthorityServerWebPage_Hyperlink.Text = "EAS Admin";
        this.OpenAuthorityServerWebPage_Hyperlink.Click += new System.EventHandler(this.OpenAuthorityServerWebPage_Hyperlink_Click);
        // 
        // Main_TableLayoutPanel
        // 
        this.Main_TableLayoutPanel.AutoSize = true;
        this.Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Main_TableLayoutPanel.ColumnCount = 1;
        this.Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.Main_TableLayoutPanel.Controls.Add(this.HostDetails_TableLayoutPanel, 0, 0);
        this.Main_TableLayoutPanel.Controls.Add(this.Buttons_FlowLayoutPanel, 0, 2);
        this.Main_TableLayoutPanel.Controls.Add(this.Info_GroupBox, 0, 1);
        this.Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        this.Main_TableLayoutPanel.Margin = new System.Windows.Forms.Padding(4);
        this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
        this.Main_TableLayoutPanel.RowCount = 3;
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.Main_TableLayoutPanel.Size = new System.Drawing.Size(509, 462);
        this.Main_TableLayoutPanel.TabIndex = 0;
        // 
        // LicenseServer_Form
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(509, 462);
        this.Controls.Add(this.Main_TableLayoutPanel);
        this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Margin = new System.Windows.Forms.Padding(4);
        this.MinimumSize = new System.Drawing.Size(524, 416);
        this.Name = "LicenseServer_Form";
        this.Text = "License Server Configuration";
        this.Buttons_FlowLayoutPanel.ResumeLayout(false);
        this.Buttons_FlowLayoutPanel.PerformLayout();
        this.Info_GroupBox.ResumeLayout(false);
        this.Info_GroupBox.PerformLayout();
        this.HostDetails_TableLayoutPanel.ResumeLayout(false);
        this.HostDetails_TableLayoutPanel.PerformLayout();
        this.flowLayoutPanel1.ResumeLayout(false);
        this.flowLayoutPanel1.PerformLayout();
        this.Main_TableLayoutPanel.ResumeLayout(false);
        this.Main_TableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Callers pass false for blank lines and headings so those reach only the box and not the log.
    /// Text is joined with "\r\n" because the multiline TextBox breaks lines on that sequence.
    /// </summary>
    void AppendOutputControl(string message, bool log_message = true)
    {
        if (log_message)
        {
            _logger.LogInformation("LicenseServer_Form: " + message);
        }
        Info_TextBox.AppendText(message + "\r\n");
    }
}
