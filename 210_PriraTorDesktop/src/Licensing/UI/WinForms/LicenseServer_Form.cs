/*
 * Lets the user edit the license server URL, API key and client ID held in the app config, test
 * them against the server, and open the server's web page. SetupForm fills the text boxes from the
 * config when the dialog opens, and Save copies them back and writes the settings to disk. Get
 * Info and the hyperlink each build a short-lived license client from the current, unsaved text.
 * Whether the API key and client ID fields are enabled follows the URL's scheme, and _isLoading
 * keeps that check from running while the form is being filled.
 */
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Licensing.UI.WinForms;

internal partial class LicenseServer_Form : FenveTia
{
    /// <summary>
    /// True only while SetupForm runs, so the URL box's TextChanged handler skips the
    /// enable/disable step; SetupForm does that step once itself, after all three boxes are filled.
    /// </summary>
    private bool _isLoading;

    public LicenseServer_Form(AppContext app_context, ILogger logger)
        : base(app_context, logger)
    {
        InitializeComponent();            
    }

    /// <summary>
    /// Returns whatever ShowOIDialog returns, with SetupForm handed over as the form's setup
    /// routine.
    /// </summary>
    public DialogResult ShowLicenseServerDialog(IWin32Window owner)
    {
        return ShowOIDialog(owner, SetupForm);
    }

    /// <summary>
    /// Returns true once the boxes are filled; if anything throws, it logs the exception and
    /// returns false.
    /// </summary>
    private bool SetupForm()
    {
        _isLoading = true;

        try
        {            
            Text = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - License Server Configuration";

            ServerUrl_TextBox.Text = _appContext.AppConfig.LicenseServerUrl;
            ApiKey_TextBox.Text = _appContext.AppConfig.LicenseServerApiKey;
            TenantId_TextBox.Text = _appContext.AppConfig.LicenseServerTenantId;

            // Runs after all three boxes are set, so the enabled state matches the loaded URL.
            EnableDisableHttpLicenseOptions();

            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
        finally
        {
            // Cleared in finally so that, even after a failure, later edits to the URL still
            // toggle the fields.
            _isLoading = false;
        }
    }

    private void Cancel_Button_Click(object? sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Copies all three boxes into the config, disabled ones included, then saves the settings
    /// before closing.
    /// </summary>
    private void Save_Button_Click(object? sender, EventArgs e)
    {
        _appContext.AppConfig.LicenseServerUrl = ServerUrl_TextBox.Text;
        _appContext.AppConfig.LicenseServerApiKey = ApiKey_TextBox.Text;
        _appContext.AppConfig.LicenseServerTenantId = TenantId_TextBox.Text;

        SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);

        Close();
    }

    /// <summary>
    /// Writes each step of the check into the Info box: server info first, then the build version,
    /// then a license fetch. A failed fetch from an HTTP client leads to a version-support warning
    /// for the user.
    /// </summary>
    private void GetInfo_Button_Click(object sender, EventArgs e)
    {
        Info_TextBox.Clear();

        AppendInfo("Getting licensing server info...");
        AppendInfo(string.Empty, false);

        var endpoint_url_str = ServerUrl_TextBox.Text;

        // An empty box or a relative URL stops here, before any client is created.
        if (!Uri.TryCreate(endpoint_url_str, UriKind.Absolute, out var endpoint_uri))
        {
            AppendInfo("A valid server url is required.");
            Cursor = Cursors.Default;
            return;
        }

        var api_key = ApiKey_TextBox.Text;
        var client_id = TenantId_TextBox.Text;

        var endpoint_opts = new AuthorityServerEndpointOptions(endpoint_uri, client_id, api_key);

        // Both using declarations dispose at the end of the method in reverse order, so the client
        // goes first and the wait cursor is released last.
        using var showWaitCursor = new ShowWaitCursor(this, _logger);
        using var license_client = AuthorityServerUtil.CreateLicenseClient(endpoint_opts, _logger);

        var server_info_result = license_client.GetServerInfo();

        if (server_info_result.Success)
        {
            var server_info = server_info_result.Value;

            AppendInfo("Server Info", false);
            AppendInfo("-----------", false);
            AppendInfo($"Server name: {server_info.ServerName}");
            AppendInfo($"License server port: {server_info.LicenseServerPort}");
            AppendInfo($"Web server scheme: {server_info.WebServerScheme}");
            AppendInfo($"Web server port: {server_info.WebServerPort}");
            AppendInfo(string.Empty, false);

            AppendInfo("Getting server version...");

            var lisc_server_build_version_result = AuthorityServerUtil.DetermineAuthorityServerBuildVersion(license_client, _logger);
            // A failed version lookup only shows "Unknown" here; the result itself is kept for the
            // HTTP-support check below.
            var server_version = lisc_server_build_version_result.Success ? lisc_server_build_version_result.Value.ToString() : "Unknown";

            AppendInfo($"Server Version: {server_version}");
            AppendInfo(string.Empty, false);

            AppendInfo($"Attempting to find license... ");

            var get_file_result = license_client.GetFile();

            if (get_file_result.Success)
            {
                AppendInfo($"Result: Ok");
            }
            else
            {
                AppendInfo($"Result: Fail");
                AppendInfo($"Error: {get_file_result.ErrorMessage}");

                // The version-support warning is given only for an HTTP client whose license fetch
                // failed.
                if (license_client is HttpLicenseClient)
                {
                    if (lisc_server_build_version_result.Success)
                    {
                        var server_version_with_http_support_enabled = AuthorityServerUtil.AuthorityServerSupportsHttpLicensing(lisc_server_build_version_result.Value);

                        if (!server_version_with_http_support_enabled)
                        {
                            LoggingNotification.LogWarningAndShowUser("The version of Authority Server in use does not support HTTP licensing. Please upgrade to a newer version to use this functionality.");
                        }
                    }
                    else
                    {
                        LoggingNotification.LogWarningAndShowUser($"Unable to check Authority Server version to determine if HTTP licensing is supported.\n\nError={lisc_server_build_version_result.ErrorMessage}");
                    }
                }
            }
        }
        else
        {
            AppendInfo($"Error: {server_info_result.ErrorMessage}");
        }
    }

    /// <summary>
    /// Callers pass false for headings and blank lines, so the log gets only the meaningful lines
    /// while the box shows everything; "\r\n" breaks lines in the multiline box.
    /// </summary>
    private void AppendInfo(string message, bool log_message = true)
    {
        if (log_message)
            _logger.LogInformation($"{nameof(LicenseServer_Form)}: " + message);

        Info_TextBox.AppendText(message + "\r\n");
    }

    private void ServerUrl_TextBox_TextChanged(object sender, EventArgs e)
    {
        if(!_isLoading)
            EnableDisableHttpLicenseOptions();
    }

    private void EnableDisableHttpLicenseOptions()
    {
        // The success flag is discarded; on failure endpoint_uri is null, so the ?. gives null and
        // the switch falls to false.
        _ = Uri.TryCreate(ServerUrl_TextBox.Text, UriKind.Absolute, out var endpoint_uri);

        var enable_http_license_options = endpoint_uri?.Scheme.ToLower() switch
        {
            "http" => true,
            "https" => true,
            _ => false,
        };

        TenantId_Label.Enabled = enable_http_license_options;
        TenantId_TextBox.Enabled = enable_http_license_options;

        ApiKey_Label.Enabled = enable_http_license_options;
        ApiKey_TextBox.Enabled = enable_http_license_options;
    }

    /// <summary>
    /// Builds a client from the raw URL text without checking it first; any exception is only
    /// logged.
    /// </summary>
    private void OpenAuthorityServerWebPage_Hyperlink_Click(object sender, EventArgs e)
    {
        try
        {
            var endpoint_url_str = ServerUrl_TextBox.Text;
            var api_key = ApiKey_TextBox.Text;
            var client_id = TenantId_TextBox.Text;

            using var license_client = AuthorityServerUtil.CreateLicenseClient(new AuthorityServerEndpointOptions(endpoint_url_str, client_id, api_key), _logger);

            var discover_url_result = license_client.DiscoverWebServerUrl();

            if (discover_url_result.Success)
            {
                var url = discover_url_result.Value.ToString();

                _logger.LogInformation("Opening Authority Server in default web browser. Url=" + url);

                // UseShellExecute = true is needed so the URL is opened by the shell in the
                // default browser rather than started as an executable.
                Process.Start(new ProcessStartInfo(url)
                {
                    UseShellExecute = true
                });
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser($"Unable to display Authority Server status page, could not discover web server URL.");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }
}
