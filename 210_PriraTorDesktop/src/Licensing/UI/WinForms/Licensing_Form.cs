/*
 * Shows the current application license in a fixed-size dialog and lets the user import a license
 * file or switch between standalone and server-based licensing. The constructor records the
 * configured server URL and server flag. ShowLicensingDialog hands SetupForm to the base class
 * ShowOIDialog, and SetupForm fills the read-only boxes from _appContext.License, the throughput
 * counter and the startup config-profile state. The radio buttons decide which action button is
 * enabled. Import copies a valid .lic file into the common data folder and applies it to the
 * in-memory license. Close writes the chosen mode back to AppConfig and asks for a restart when
 * the configuration no longer matches the values recorded at construction.
 */
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using PriraTor.Licensing.Models;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Licensing.UI.WinForms;

internal class Licensing_Form : PriraTor.Desktop.UI.WinForms.FenveTia
{
    #region Member Variables

    /// <summary>
    /// Server URL as configured when the form was built; Close compares the live AppConfig value
    /// against it to decide whether a restart prompt is needed.
    /// </summary>
    private readonly string _currentLicenseServerUrl;
    /// <summary>
    /// Baseline for the server-mode comparison in Close; unlike the URL it is not readonly because
    /// a successful import resets it to false.
    /// </summary>
    private bool _currentUsingLicenseServer;

    #endregion

    #region Constructor/Destructor

    public Licensing_Form(AppContext app_context, Microsoft.Extensions.Logging.ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();

        // Both values are captured after InitializeComponent and before anything in this form can
        // write to AppConfig, so they reflect the state on entry.
        _currentLicenseServerUrl = app_context.AppConfig.LicenseServerUrl;
        _currentUsingLicenseServer = app_context.AppConfig.LicensingUsingServer;
    }

    #endregion

    #region Public Methods

    public DialogResult ShowLicensingDialog(IWin32Window owner)
    {
        // SetupForm is passed as a method group; its return value is true on every path, including
        // the early exit for an invalid license.
        return ShowOIDialog(owner, SetupForm, null);
    }

    #endregion

    #region Private Methods

    private bool SetupForm()
    {
        // Set Display information
        Text = ApplicationInstance.ApplicationInfo.ApplicationName + " - Licensing Information";

        var app_license = _appContext.License;
        // Setting Concurrent to true unchecks Standalone, because both share one container. That
        // raises Standalone_RadioButton_CheckedChanged, which enables Server and disables Import.
        // When the flag is false nothing changes and the designer defaults (Standalone checked,
        // Server disabled) already match.
        Concurrent_RadioButton.Checked = _appContext.AppConfig.LicensingUsingServer;

        // With unreadable license syntax only the options box is filled and every other box keeps
        // its designer state, which is empty text and the default labels.
        if (app_license.IsValidSyntax == false)
        {
            if (app_license.IsConcurrent)
            {
                LicensingOptions_TextBox.Text = "(Unable to contact License Server)";
            }
            else
            {
                LicensingOptions_TextBox.Text = "(Invalid License)";
            }

            return true;
        }

        // Unknown license types leave the name box empty.
        switch (app_license.LicenseType)
        {
            case LicenseTypes.Evaluation:
            {
                WorkstationName_TextBox.Text = "(Evaluation)";
                break;
            }
            case LicenseTypes.Development:
            {
                // The licensed name goes through RemoveTrailing with "_RUO", compared
                // case-insensitively, before display.
                WorkstationName_TextBox.Text = app_license.LicensedName.RemoveTrailing("_RUO", StringComparison.InvariantCultureIgnoreCase);
                break;
            }
            case LicenseTypes.Standard:
            case LicenseTypes.Domain:
            case LicenseTypes.Server:
            {
                WorkstationName_TextBox.Text = app_license.LicensedName;
                break;
            }
            default:
            {
                // Unknown
                break;
            }
        }

        // Only Domain and Server licenses relabel the name field; every other type, including
        // unknown ones, gets "Workstation Name:".
        switch (app_license.LicenseType)
        {
            case LicenseTypes.Domain:
            {
                WorkstationName_Label.Text = "Domain Name:";
                break;
            }
            case LicenseTypes.Server:
            {
                WorkstationName_Label.Text = "Server Name:";
                break;
            }
            default:
            {
                WorkstationName_Label.Text = "Workstation Name:";
                break;
            }
        }

        if (app_license.Expires)
        {
            ExpirationDate_TextBox.Text = app_license.ExpiryDate.ToLongDateString();
            // For a long-date string D, 5 days gives "D (5 days)", 1 gives "D (tomorrow)", 0 gives
            // "D (today)" and -3 gives "D (expired)".
            if (app_license.DaysRemaining > 1)
            {
                ExpirationDate_TextBox.Text += $" ({app_license.DaysRemaining} days)";
            }
            else if (app_license.DaysRemaining == 1)
            {
                ExpirationDate_TextBox.Text += " (tomorrow)";
            }
            else if (app_license.DaysRemaining == 0)
            {
                ExpirationDate_TextBox.Text += " (today)";
            }
            else if (app_license.DaysRemaining < 0)
            {
                ExpirationDate_TextBox.Text += " (expired)";
            }
        }
        else
        {
            ExpirationDate_TextBox.Text = "N/A";
        }

        // Set Workstation info
        if (app_license.IsConcurrent)
        {
            // A concurrent license changes the caption and shows the seat limit. Otherwise the
            // designer caption "Licensed Seats:" stays and ScanAdminUsers is shown.
            LicensedSeats_Label.Text = "Concurrent Seats";
            LicensedSeats_TextBox.Text = app_license.ConcurrentLimit.ToString();
        }
        else
        {
            LicensedSeats_TextBox.Text = app_license.ScanAdminUsers.ToString();
        }
        ExeInstances_TextBox.Text = app_license.ExeInstances.ToString();

        // Set Licensing info
        var optOut = app_license.IsEvaluation ? "(Evaluation)\n" : string.Empty;
        // The marker starts as "(Evaluation)\n" or empty. A concurrent license that has not
        // expired but is not valid replaces it with the exceeded message, so that message takes
        // precedence over the evaluation one.
        if (app_license.IsConcurrent && app_license.DaysRemaining >= 0 && !app_license.IsValid)
        {
            optOut = "(Concurrent Licenses Exceeded)\n";
        }

        // With an empty marker and details ["A","B"], this yields "App Level - Type License:
        // \nA,B". A non-empty marker adds its own trailing newline before the details line.
        LicensingOptions_TextBox.Text = string.Format("{0} {1} - {2} License: {3}\n{4}",
            ApplicationInstance.ApplicationInfo.ApplicationName,
            app_license.LicenseLevelName,
            app_license.LicenseTypeName,
            optOut,
            string.Join(",", app_license.MainLicenseDetails)
        );

        // Each module box repeats the same marker before its comma-joined details, or shows
        // "(None)" when that detail list is empty.
        if (app_license.EdrmsLicenseDetails.Any())
        {
            EDRMSOptions_TextBox.Text = optOut + string.Join(",", app_license.EdrmsLicenseDetails);
        }
        else
        {
            EDRMSOptions_TextBox.Text = "(None)";
        }

        if (app_license.KfiLicenseDetails.Any())
        {
            KFIOptions_TextBox.Text = optOut + string.Join(",", app_license.KfiLicenseDetails);
        }
        else
        {
            KFIOptions_TextBox.Text = "(None)";
        }

        if (app_license.RoutingLicenseDetails.Any())
        {
            RoutingOptions_TextBox.Text = optOut + string.Join(",", app_license.RoutingLicenseDetails);
        }
        else
        {
            RoutingOptions_TextBox.Text = "(None)";
        }

        if (app_license.UploadLicenseDetails.Any())
        {
            UploadOptions_TextBox.Text = optOut + string.Join(",", app_license.UploadLicenseDetails);
        }
        else
        {
            UploadOptions_TextBox.Text = "(None)";
        }

        // Lines are appended here, each ending in "\n", and an empty result becomes "(None)"
        // below.
        var optionInfo = string.Empty;

        // Add Throughput Information
        if (app_license.ThroughputQuotaMode)
        {
            var mode = app_license.ThroughputQuotaPageMode ? "pages" : "documents";
            // The percentage uses floating-point division. For example, 250 of 1000 gives 25.0%,
            // and a quota of zero produces a non-finite value rather than an exception.
            optionInfo += $"Throughput quota: Processed {_appContext.Throughput.CurrentCount} of {app_license.ThroughputQuota} {mode} ({_appContext.Throughput.CurrentCount * 100.0 / app_license.ThroughputQuota:F1}%)\n";
        }

        // Add Config Profile information
        if (!string.IsNullOrWhiteSpace(_appContext.Startup.ConfigProfileServerUrl))
        {
            // Profile information appears only when a config profile server URL is set. A failed
            // update shows a fixed error line instead of the profile list.
            if (_appContext.Startup.ConfigProfileSuccess)
            {
                var profiles = string.Join(", ", _appContext.Startup.ConfigProfilesApplied);
                // An empty applied-profiles list joins to an empty string, which is shown as
                // "(None)".
                if (string.IsNullOrWhiteSpace(profiles))
                    profiles = "(None)";

                optionInfo += $"Config profiles applied: {profiles}\n";
                // ReadLastConfigUpdate is given the common data folder and logger. Its result is
                // converted to local time before only the long date is shown.
                optionInfo +=
                    $"Last Updated: {ConfigProfileManager.ReadLastConfigUpdate(_appContext.CommonDataFolder, _logger).ToLocalTime().DateTime.ToLongDateString()}\n";
            }
            else
            {
                optionInfo +=
                    "Config profiles: An error occurred when updating profiles. Check the log file for details.\n";
            }
        }

        AdditionalOptions_TextBox.Text = string.IsNullOrWhiteSpace(optionInfo)
            ? "(None)"
            : optionInfo;

        return true;
    }

    private void Print_Button_Click(object sender, EventArgs e)
    {
        FormPrinter.PrintForm(this, _logger);
    }

    private void Import_Button_Click(object sender, EventArgs e)
    {
        // The using declaration disposes the dialog when the handler returns, whichever branch
        // runs.
        using var open_file_browser = new OpenFileDialog();

        var restart_required = false;

        open_file_browser.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        open_file_browser.Title = "Browse for Licence File";
        open_file_browser.Filter = "License Files (*.lic)|*.lic";
        open_file_browser.DefaultExt = ".lic";

        // Show the dialog and get result.
        if (open_file_browser.ShowDialog() == DialogResult.OK)
        {
            _logger.LogInformation("Obtaining License file");

            string import_file_path = open_file_browser.FileName;

            // The running executable's file name without its extension is passed to LoadLicense
            // together with the application path, instance name and instance number.
            var app_root = Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.FileName);


            var result = Core.Common.LicensingServiceProxy.Instance.LoadLicense(
                import_file_path,
                ApplicationInstance.ApplicationFolders.ApplicationPath,
                ApplicationInstance.ApplicationInfo.ApplicationInstanceName,
                app_root,
                ApplicationInstance.ApplicationInfo.InstanceNumber,
                string.Empty,
                string.Empty);

            // Loaded and IsValidSyntax are checked in turn. Either failure is logged and shown to
            // the user, and neither changes any file or the in-memory license.
            if (result.Loaded)
            {
                if (result.IsValidSyntax)
                {
                    // The imported file is always stored under the fixed name PriraTor.lic in the
                    // common data folder.
                    string expected_license_file = Path.Combine(_appContext.CommonDataFolder, "PriraTor.lic");

                    // Importing the file already in place is refused with a log warning only; no
                    // message box appears and no restart is requested.
                    if (!PriraTor.IO.PathUtil.AreEqual(import_file_path, expected_license_file))
                    {
                        try
                        {
                            // Copying comes first so that the in-memory license is updated, and a
                            // restart requested, only after the file has been written. The copy
                            // overwrites any existing license file.
                            System.IO.File.Copy(import_file_path, expected_license_file, true);

                            _appContext.License.ApplyLicenseLoadResult(result);

                            restart_required = true;
                        }
                        catch (Exception ex)
                        {
                            // A failed copy is only logged, leaving both the license and
                            // restart_required unchanged.
                            _logger.LogError("{ex}", ex);
                        }
                    }
                    else
                    {
                        _logger.LogWarning("Imported file cannot be the same as existing license file.");
                    }
                }
                else
                {
                    PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Failed to read license file " + import_file_path, "failed to read license");
                }
            }
            else
            {
                PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Failed to open license file " + import_file_path, "Failed to open");
            }
        }

        if (restart_required)
        {
            PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Please exit and restart PriraTor to fully activate the new license.", "Restart required");
            // Import is only enabled in standalone mode, so this makes the baseline agree with the
            // standalone choice. Close then skips a second restart prompt unless the server URL
            // also changed.
            _currentUsingLicenseServer = false;
        }
    }

    private void Server_Button_Click(object sender, EventArgs e)
    {
        // The server dialog is disposed as soon as ShowLicenseServerDialog returns.
        using var licenseServer = new LicenseServer_Form(_appContext, _logger);
        licenseServer.ShowLicenseServerDialog(this);
    }

    private void Standalone_RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // Only Standalone has this handler. It also fires when Standalone becomes unchecked, so
        // one handler covers both directions of the switch.
        Server_Button.Enabled = Concurrent_RadioButton.Checked;
        Import_Button.Enabled = Standalone_RadioButton.Checked;
    }

    private void Close_Button_Click(object sender, EventArgs e)
    {
        // This handler runs only for a click on Close. Closing the window by any other means
        // leaves AppConfig.LicensingUsingServer unchanged.
        var useLicenseServer = Concurrent_RadioButton.Checked;
        _appContext.AppConfig.LicensingUsingServer = useLicenseServer;
        
        // For example, a form opened in standalone mode and closed with Concurrent selected
        // differs in the flag and prompts. A server URL changed elsewhere while the form was open
        // prompts as well.
        if (_currentUsingLicenseServer != _appContext.AppConfig.LicensingUsingServer || _currentLicenseServerUrl != _appContext.AppConfig.LicenseServerUrl)
        {
            PriraTor.Desktop.Logging.LoggingNotification.LogWarningAndShowUser("Please exit and restart PriraTor to fully activate the new license.", "Restart required");
        }
    }

    #endregion

    #region Designer Variables
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.GroupBox Licensing_GroupBox;
    private System.Windows.Forms.TextBox UploadOptions_TextBox;
    private System.Windows.Forms.Label UploadOptions_Label;
    private System.Windows.Forms.TextBox RoutingOptions_TextBox;
    private System.Windows.Forms.Label RoutingOptions_Label;
    private System.Windows.Forms.TextBox KFIOptions_TextBox;
    private System.Windows.Forms.Label KFIOptions_Label;
    private System.Windows.Forms.TextBox EDRMSOptions_TextBox;
    private System.Windows.Forms.Label EDRMSOptions_Label;
    private System.Windows.Forms.TextBox LicensingOptions_TextBox;
    private System.Windows.Forms.Label LicensingOptions_Label;
    private System.Windows.Forms.FlowLayoutPanel LicensedSeates_FlowLayoutPanel;
    private System.Windows.Forms.Label LicensedSeats_Label;
    private System.Windows.Forms.TextBox LicensedSeats_TextBox;
    private System.Windows.Forms.Label ExeInstances_Label;
    private System.Windows.Forms.TextBox ExeInstances_TextBox;
    private System.Windows.Forms.FlowLayoutPanel ExpirationDate_FlowLayoutPanel;
    private System.Windows.Forms.Label ExpirationDate_Label;
    private System.Windows.Forms.TextBox ExpirationDate_TextBox;
    private System.Windows.Forms.FlowLayoutPanel WorkstationName_FlowLayoutPanel;
    private System.Windows.Forms.Label WorkstationName_Label;
    private System.Windows.Forms.TextBox WorkstationName_TextBox;
    private System.Windows.Forms.TextBox AdditionalOptions_TextBox;
    private System.Windows.Forms.Label AdditionalOptions_Label;
    private System.Windows.Forms.FlowLayoutPanel Buttons_FlowLayoutPanel;
    private System.Windows.Forms.Button Close_Button;
    private System.Windows.Forms.Button Import_Button;
    private System.Windows.Forms.Button Print_Button;
    private System.Windows.Forms.Button Server_Button;
    private System.Windows.Forms.GroupBox ConfigurationType_GroupBox;
    /// <summary>
    /// Concurrent has no handler of its own; its changes reach the form through Standalone's
    /// CheckedChanged.
    /// </summary>
    private System.Windows.Forms.RadioButton Concurrent_RadioButton;
    private System.Windows.Forms.RadioButton Standalone_RadioButton;
    private System.Windows.Forms.ToolTip Main_ToolTip;
    private System.Windows.Forms.TableLayoutPanel Main_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel CurrentLicense_TableLayoutPanel;
    private System.Windows.Forms.TableLayoutPanel ConfigurationType_TableLayoutPanel;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // components holds Main_ToolTip, so disposing it releases the tooltip along with the form.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            components = new System.ComponentModel.Container();
            Licensing_GroupBox = new System.Windows.Forms.GroupBox();
            CurrentLicense_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ConfigurationType_GroupBox = new System.Windows.Forms.GroupBox();
            ConfigurationType_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Standalone_RadioButton = new System.Windows.Forms.RadioButton();
            Server_Button = new System.Windows.Forms.Button();
            Concurrent_RadioButton = new System.Windows.Forms.RadioButton();
            Import_Button = new System.Windows.Forms.Button();
            AdditionalOptions_TextBox = new System.Windows.Forms.TextBox();
            WorkstationName_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            WorkstationName_Label = new System.Windows.Forms.Label();
            WorkstationName_TextBox = new System.Windows.Forms.TextBox();
            AdditionalOptions_Label = new System.Windows.Forms.Label();
            UploadOptions_TextBox = new System.Windows.Forms.TextBox();
            KFIOptions_TextBox = new System.Windows.Forms.TextBox();
            ExpirationDate_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            ExpirationDate_Label = new System.Windows.Forms.Label();
            ExpirationDate_TextBox = new System.Windows.Forms.TextBox();
            KFIOptions_Label = new System.Windows.Forms.Label();
            LicensedSeates_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            LicensedSeats_Label = new System.Windows.Forms.Label();
            LicensedSeats_TextBox = new System.Windows.Forms.TextBox();
            ExeInstances_Label = new System.Windows.Forms.Label();
            ExeInstances_TextBox = new System.Windows.Forms.TextBox();
            UploadOptions_Label = new System.Windows.Forms.Label();
            LicensingOptions_Label = new System.Windows.Forms.Label();
            RoutingOptions_TextBox = new System.Windows.Forms.TextBox();
            LicensingOptions_TextBox = new System.Windows.Forms.TextBox();
            EDRMSOptions_TextBox = new System.Windows.Forms.TextBox();
            RoutingOptions_Label = new System.Windows.Forms.Label();
            EDRMSOptions_Label = new System.Windows.Forms.Label();
            Buttons_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            Close_Button = new System.Windows.Forms.Button();
            Print_Button = new System.Windows.Forms.Button();
            Main_ToolTip = new System.Windows.Forms.ToolTip(components);
            Main_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            Licensing_GroupBox.SuspendLayout();
            CurrentLicense_TableLayoutPanel.SuspendLayout();
            ConfigurationType_GroupBox.SuspendLayout();
            ConfigurationType_TableLayoutPanel.SuspendLayout();
            WorkstationName_FlowLayoutPanel.SuspendLayout();
            ExpirationDate_FlowLayoutPanel.SuspendLayout();
            LicensedSeates_FlowLayoutPanel.SuspendLayout();
            Buttons_FlowLayoutPanel.SuspendLayout();
            Main_TableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // Licensing_GroupBox
            // 
            Licensing_GroupBox.AutoSize = true;
            Licensing_GroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Licensing_GroupBox.Controls.Add(CurrentLicense_TableLayoutPanel);
            Licensing_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            Licensing_GroupBox.Location = new System.Drawing.Point(3, 3);
            Licensing_GroupBox.Name = "Licensing_GroupBox";
            Licensing_GroupBox.Size = new System.Drawing.Size(596, 335);
            Licensing_GroupBox.TabIndex = 0;
            Licensing_GroupBox.TabStop = false;
            Licensing_GroupBox.Text = "Current Licensing Information";
            // 
            // CurrentLicense_TableLayoutPanel
            // 
            CurrentLicense_TableLayoutPanel.AutoSize = true;
            CurrentLicense_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            CurrentLicense_TableLayoutPanel.ColumnCount = 2;
            CurrentLicense_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            CurrentLicense_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            CurrentLicense_TableLayoutPanel.Controls.Add(ConfigurationType_GroupBox, 0, 0);
            CurrentLicense_TableLayoutPanel.Controls.Add(AdditionalOptions_TextBox, 1, 8);
            CurrentLicense_TableLayoutPanel.Controls.Add(WorkstationName_FlowLayoutPanel, 1, 0);
            CurrentLicense_TableLayoutPanel.Controls.Add(AdditionalOptions_Label, 1, 7);
            CurrentLicense_TableLayoutPanel.Controls.Add(UploadOptions_TextBox, 1, 6);
            CurrentLicense_TableLayoutPanel.Controls.Add(KFIOptions_TextBox, 0, 8);
            CurrentLicense_TableLayoutPanel.Controls.Add(ExpirationDate_FlowLayoutPanel, 1, 1);
            CurrentLicense_TableLayoutPanel.Controls.Add(KFIOptions_Label, 0, 7);
            CurrentLicense_TableLayoutPanel.Controls.Add(LicensedSeates_FlowLayoutPanel, 1, 2);
            CurrentLicense_TableLayoutPanel.Controls.Add(UploadOptions_Label, 1, 5);
            CurrentLicense_TableLayoutPanel.Controls.Add(LicensingOptions_Label, 0, 3);
            CurrentLicense_TableLayoutPanel.Controls.Add(RoutingOptions_TextBox, 1, 4);
            CurrentLicense_TableLayoutPanel.Controls.Add(LicensingOptions_TextBox, 0, 4);
            CurrentLicense_TableLayoutPanel.Controls.Add(EDRMSOptions_TextBox, 0, 6);
            CurrentLicense_TableLayoutPanel.Controls.Add(RoutingOptions_Label, 1, 3);
            CurrentLicense_TableLayoutPanel.Controls.Add(EDRMSOptions_Label, 0, 5);
            CurrentLicense_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            CurrentLicense_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            CurrentLicense_TableLayoutPanel.Name = "CurrentLicense_TableLayoutPanel";
            CurrentLicense_TableLayoutPanel.RowCount = 9;
            CurrentLicense_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            CurrentLicense_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            CurrentLicense_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            CurrentLicense_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            CurrentLicense_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            CurrentLicense_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            CurrentLicense_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            CurrentLicense_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            CurrentLicense_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            CurrentLicense_TableLayoutPanel.Size = new System.Drawing.Size(590, 315);
            CurrentLicense_TableLayoutPanel.TabIndex = 14;
            // 
            // ConfigurationType_GroupBox
            // 
            ConfigurationType_GroupBox.Controls.Add(ConfigurationType_TableLayoutPanel);
            ConfigurationType_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ConfigurationType_GroupBox.Location = new System.Drawing.Point(3, 3);
            ConfigurationType_GroupBox.Name = "ConfigurationType_GroupBox";
            CurrentLicense_TableLayoutPanel.SetRowSpan(ConfigurationType_GroupBox, 3);
            ConfigurationType_GroupBox.Size = new System.Drawing.Size(289, 114);
            ConfigurationType_GroupBox.TabIndex = 13;
            ConfigurationType_GroupBox.TabStop = false;
            ConfigurationType_GroupBox.Text = "Configuration Type";
            // 
            // ConfigurationType_TableLayoutPanel
            // 
            ConfigurationType_TableLayoutPanel.AutoSize = true;
            ConfigurationType_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ConfigurationType_TableLayoutPanel.ColumnCount = 2;
            ConfigurationType_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            ConfigurationType_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            ConfigurationType_TableLayoutPanel.Controls.Add(Standalone_RadioButton, 0, 0);
            ConfigurationType_TableLayoutPanel.Controls.Add(Server_Button, 1, 1);
            ConfigurationType_TableLayoutPanel.Controls.Add(Concurrent_RadioButton, 1, 0);
            ConfigurationType_TableLayoutPanel.Controls.Add(Import_Button, 0, 1);
            ConfigurationType_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ConfigurationType_TableLayoutPanel.Location = new System.Drawing.Point(3, 17);
            ConfigurationType_TableLayoutPanel.Name = "ConfigurationType_TableLayoutPanel";
            ConfigurationType_TableLayoutPanel.RowCount = 2;
            ConfigurationType_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            ConfigurationType_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            ConfigurationType_TableLayoutPanel.Size = new System.Drawing.Size(283, 94);
            ConfigurationType_TableLayoutPanel.TabIndex = 17;
            // 
            // Standalone_RadioButton
            // 
            Standalone_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            Standalone_RadioButton.AutoSize = true;
            Standalone_RadioButton.Checked = true;
            Standalone_RadioButton.Location = new System.Drawing.Point(26, 14);
            Standalone_RadioButton.Name = "Standalone_RadioButton";
            Standalone_RadioButton.Size = new System.Drawing.Size(88, 19);
            Standalone_RadioButton.TabIndex = 0;
            Standalone_RadioButton.TabStop = true;
            Standalone_RadioButton.Text = "Standalone";
            Standalone_RadioButton.UseVisualStyleBackColor = true;
            Standalone_RadioButton.CheckedChanged += Standalone_RadioButton_CheckedChanged;
            // 
            // Server_Button
            // 
            Server_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            Server_Button.AutoSize = true;
            Server_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Server_Button.Enabled = false;
            Server_Button.Location = new System.Drawing.Point(164, 55);
            Server_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Server_Button.Name = "Server_Button";
            Server_Button.Size = new System.Drawing.Size(95, 30);
            Server_Button.TabIndex = 16;
            Server_Button.Text = "&Server";
            Main_ToolTip.SetToolTip(Server_Button, "Configure licensing server");
            Server_Button.UseVisualStyleBackColor = true;
            Server_Button.Click += Server_Button_Click;
            // 
            // Concurrent_RadioButton
            // 
            Concurrent_RadioButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            Concurrent_RadioButton.AutoSize = true;
            Concurrent_RadioButton.Location = new System.Drawing.Point(169, 14);
            Concurrent_RadioButton.Name = "Concurrent_RadioButton";
            Concurrent_RadioButton.Size = new System.Drawing.Size(85, 19);
            Concurrent_RadioButton.TabIndex = 1;
            Concurrent_RadioButton.Text = "Concurrent";
            Concurrent_RadioButton.UseVisualStyleBackColor = true;
            // 
            // Import_Button
            // 
            Import_Button.Anchor = System.Windows.Forms.AnchorStyles.None;
            Import_Button.AutoSize = true;
            Import_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Import_Button.Location = new System.Drawing.Point(23, 55);
            Import_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Import_Button.Name = "Import_Button";
            Import_Button.Size = new System.Drawing.Size(95, 30);
            Import_Button.TabIndex = 14;
            Import_Button.Text = "&Import";
            Main_ToolTip.SetToolTip(Import_Button, "Import license settings from a licensing (.lic) file");
            Import_Button.UseVisualStyleBackColor = true;
            Import_Button.Click += Import_Button_Click;
            // 
            // AdditionalOptions_TextBox
            // 
            AdditionalOptions_TextBox.BackColor = System.Drawing.Color.White;
            AdditionalOptions_TextBox.Location = new System.Drawing.Point(298, 268);
            AdditionalOptions_TextBox.Multiline = true;
            AdditionalOptions_TextBox.Name = "AdditionalOptions_TextBox";
            AdditionalOptions_TextBox.ReadOnly = true;
            AdditionalOptions_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            AdditionalOptions_TextBox.Size = new System.Drawing.Size(289, 44);
            AdditionalOptions_TextBox.TabIndex = 12;
            // 
            // WorkstationName_FlowLayoutPanel
            // 
            WorkstationName_FlowLayoutPanel.AutoSize = true;
            WorkstationName_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            WorkstationName_FlowLayoutPanel.Controls.Add(WorkstationName_Label);
            WorkstationName_FlowLayoutPanel.Controls.Add(WorkstationName_TextBox);
            WorkstationName_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            WorkstationName_FlowLayoutPanel.Location = new System.Drawing.Point(298, 3);
            WorkstationName_FlowLayoutPanel.Name = "WorkstationName_FlowLayoutPanel";
            WorkstationName_FlowLayoutPanel.Size = new System.Drawing.Size(289, 27);
            WorkstationName_FlowLayoutPanel.TabIndex = 1;
            WorkstationName_FlowLayoutPanel.WrapContents = false;
            // 
            // WorkstationName_Label
            // 
            WorkstationName_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            WorkstationName_Label.AutoSize = true;
            WorkstationName_Label.Location = new System.Drawing.Point(3, 6);
            WorkstationName_Label.Name = "WorkstationName_Label";
            WorkstationName_Label.Size = new System.Drawing.Size(111, 15);
            WorkstationName_Label.TabIndex = 0;
            WorkstationName_Label.Text = "Workstation Name:";
            // 
            // WorkstationName_TextBox
            // 
            WorkstationName_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            WorkstationName_TextBox.BackColor = System.Drawing.Color.White;
            WorkstationName_TextBox.Location = new System.Drawing.Point(120, 3);
            WorkstationName_TextBox.Name = "WorkstationName_TextBox";
            WorkstationName_TextBox.ReadOnly = true;
            WorkstationName_TextBox.Size = new System.Drawing.Size(165, 21);
            WorkstationName_TextBox.TabIndex = 0;
            // 
            // AdditionalOptions_Label
            // 
            AdditionalOptions_Label.AutoSize = true;
            AdditionalOptions_Label.Location = new System.Drawing.Point(298, 250);
            AdditionalOptions_Label.Name = "AdditionalOptions_Label";
            AdditionalOptions_Label.Size = new System.Drawing.Size(106, 15);
            AdditionalOptions_Label.TabIndex = 12;
            AdditionalOptions_Label.Text = "Additional Options";
            // 
            // UploadOptions_TextBox
            // 
            UploadOptions_TextBox.BackColor = System.Drawing.Color.White;
            UploadOptions_TextBox.Location = new System.Drawing.Point(298, 203);
            UploadOptions_TextBox.Multiline = true;
            UploadOptions_TextBox.Name = "UploadOptions_TextBox";
            UploadOptions_TextBox.ReadOnly = true;
            UploadOptions_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            UploadOptions_TextBox.Size = new System.Drawing.Size(289, 44);
            UploadOptions_TextBox.TabIndex = 11;
            // 
            // KFIOptions_TextBox
            // 
            KFIOptions_TextBox.BackColor = System.Drawing.Color.White;
            KFIOptions_TextBox.Location = new System.Drawing.Point(3, 268);
            KFIOptions_TextBox.Multiline = true;
            KFIOptions_TextBox.Name = "KFIOptions_TextBox";
            KFIOptions_TextBox.ReadOnly = true;
            KFIOptions_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            KFIOptions_TextBox.Size = new System.Drawing.Size(289, 44);
            KFIOptions_TextBox.TabIndex = 9;
            // 
            // ExpirationDate_FlowLayoutPanel
            // 
            ExpirationDate_FlowLayoutPanel.AutoSize = true;
            ExpirationDate_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ExpirationDate_FlowLayoutPanel.Controls.Add(ExpirationDate_Label);
            ExpirationDate_FlowLayoutPanel.Controls.Add(ExpirationDate_TextBox);
            ExpirationDate_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            ExpirationDate_FlowLayoutPanel.Location = new System.Drawing.Point(298, 36);
            ExpirationDate_FlowLayoutPanel.Name = "ExpirationDate_FlowLayoutPanel";
            ExpirationDate_FlowLayoutPanel.Size = new System.Drawing.Size(289, 27);
            ExpirationDate_FlowLayoutPanel.TabIndex = 3;
            ExpirationDate_FlowLayoutPanel.WrapContents = false;
            // 
            // ExpirationDate_Label
            // 
            ExpirationDate_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ExpirationDate_Label.AutoSize = true;
            ExpirationDate_Label.Location = new System.Drawing.Point(3, 6);
            ExpirationDate_Label.Name = "ExpirationDate_Label";
            ExpirationDate_Label.Size = new System.Drawing.Size(94, 15);
            ExpirationDate_Label.TabIndex = 0;
            ExpirationDate_Label.Text = "Expiration Date:";
            // 
            // ExpirationDate_TextBox
            // 
            ExpirationDate_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ExpirationDate_TextBox.BackColor = System.Drawing.Color.White;
            ExpirationDate_TextBox.Location = new System.Drawing.Point(103, 3);
            ExpirationDate_TextBox.Name = "ExpirationDate_TextBox";
            ExpirationDate_TextBox.ReadOnly = true;
            ExpirationDate_TextBox.Size = new System.Drawing.Size(150, 21);
            ExpirationDate_TextBox.TabIndex = 2;
            // 
            // KFIOptions_Label
            // 
            KFIOptions_Label.AutoSize = true;
            KFIOptions_Label.Location = new System.Drawing.Point(3, 250);
            KFIOptions_Label.Name = "KFIOptions_Label";
            KFIOptions_Label.Size = new System.Drawing.Size(70, 15);
            KFIOptions_Label.TabIndex = 6;
            KFIOptions_Label.Text = "KFI Options";
            // 
            // LicensedSeates_FlowLayoutPanel
            // 
            LicensedSeates_FlowLayoutPanel.AutoSize = true;
            LicensedSeates_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            LicensedSeates_FlowLayoutPanel.Controls.Add(LicensedSeats_Label);
            LicensedSeates_FlowLayoutPanel.Controls.Add(LicensedSeats_TextBox);
            LicensedSeates_FlowLayoutPanel.Controls.Add(ExeInstances_Label);
            LicensedSeates_FlowLayoutPanel.Controls.Add(ExeInstances_TextBox);
            LicensedSeates_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            LicensedSeates_FlowLayoutPanel.Location = new System.Drawing.Point(298, 69);
            LicensedSeates_FlowLayoutPanel.Name = "LicensedSeates_FlowLayoutPanel";
            LicensedSeates_FlowLayoutPanel.Size = new System.Drawing.Size(289, 48);
            LicensedSeates_FlowLayoutPanel.TabIndex = 6;
            LicensedSeates_FlowLayoutPanel.WrapContents = false;
            // 
            // LicensedSeats_Label
            // 
            LicensedSeats_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            LicensedSeats_Label.AutoSize = true;
            LicensedSeats_Label.Location = new System.Drawing.Point(3, 6);
            LicensedSeats_Label.Name = "LicensedSeats_Label";
            LicensedSeats_Label.Size = new System.Drawing.Size(94, 15);
            LicensedSeats_Label.TabIndex = 0;
            LicensedSeats_Label.Text = "Licensed Seats:";
            // 
            // LicensedSeats_TextBox
            // 
            LicensedSeats_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            LicensedSeats_TextBox.BackColor = System.Drawing.Color.White;
            LicensedSeats_TextBox.Location = new System.Drawing.Point(103, 3);
            LicensedSeats_TextBox.Name = "LicensedSeats_TextBox";
            LicensedSeats_TextBox.ReadOnly = true;
            LicensedSeats_TextBox.Size = new System.Drawing.Size(47, 21);
            LicensedSeats_TextBox.TabIndex = 4;
            LicensedSeats_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // ExeInstances_Label
            // 
            ExeInstances_Label.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ExeInstances_Label.AutoSize = true;
            ExeInstances_Label.Location = new System.Drawing.Point(156, 6);
            ExeInstances_Label.Name = "ExeInstances_Label";
            ExeInstances_Label.Size = new System.Drawing.Size(86, 15);
            ExeInstances_Label.TabIndex = 1;
            ExeInstances_Label.Text = "Exe Instances:";
            // 
            // ExeInstances_TextBox
            // 
            ExeInstances_TextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            ExeInstances_TextBox.BackColor = System.Drawing.Color.White;
            ExeInstances_TextBox.Location = new System.Drawing.Point(248, 3);
            ExeInstances_TextBox.Name = "ExeInstances_TextBox";
            ExeInstances_TextBox.ReadOnly = true;
            ExeInstances_TextBox.Size = new System.Drawing.Size(37, 21);
            ExeInstances_TextBox.TabIndex = 5;
            ExeInstances_TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // UploadOptions_Label
            // 
            UploadOptions_Label.AutoSize = true;
            UploadOptions_Label.Location = new System.Drawing.Point(298, 185);
            UploadOptions_Label.Name = "UploadOptions_Label";
            UploadOptions_Label.Size = new System.Drawing.Size(101, 15);
            UploadOptions_Label.TabIndex = 10;
            UploadOptions_Label.Text = "UPLOAD Options";
            // 
            // LicensingOptions_Label
            // 
            LicensingOptions_Label.AutoSize = true;
            LicensingOptions_Label.Location = new System.Drawing.Point(3, 120);
            LicensingOptions_Label.Name = "LicensingOptions_Label";
            LicensingOptions_Label.Size = new System.Drawing.Size(105, 15);
            LicensingOptions_Label.TabIndex = 2;
            LicensingOptions_Label.Text = "Licensing Options";
            // 
            // RoutingOptions_TextBox
            // 
            RoutingOptions_TextBox.BackColor = System.Drawing.Color.White;
            RoutingOptions_TextBox.Location = new System.Drawing.Point(298, 138);
            RoutingOptions_TextBox.Multiline = true;
            RoutingOptions_TextBox.Name = "RoutingOptions_TextBox";
            RoutingOptions_TextBox.ReadOnly = true;
            RoutingOptions_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            RoutingOptions_TextBox.Size = new System.Drawing.Size(289, 44);
            RoutingOptions_TextBox.TabIndex = 10;
            // 
            // LicensingOptions_TextBox
            // 
            LicensingOptions_TextBox.BackColor = System.Drawing.Color.White;
            LicensingOptions_TextBox.Location = new System.Drawing.Point(3, 138);
            LicensingOptions_TextBox.Multiline = true;
            LicensingOptions_TextBox.Name = "LicensingOptions_TextBox";
            LicensingOptions_TextBox.ReadOnly = true;
            LicensingOptions_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            LicensingOptions_TextBox.Size = new System.Drawing.Size(289, 43);
            LicensingOptions_TextBox.TabIndex = 7;
            // 
            // EDRMSOptions_TextBox
            // 
            EDRMSOptions_TextBox.BackColor = System.Drawing.Color.White;
            EDRMSOptions_TextBox.Location = new System.Drawing.Point(3, 203);
            EDRMSOptions_TextBox.Multiline = true;
            EDRMSOptions_TextBox.Name = "EDRMSOptions_TextBox";
            EDRMSOptions_TextBox.ReadOnly = true;
            EDRMSOptions_TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            EDRMSOptions_TextBox.Size = new System.Drawing.Size(289, 44);
            EDRMSOptions_TextBox.TabIndex = 8;
            // 
            // RoutingOptions_Label
            // 
            RoutingOptions_Label.AutoSize = true;
            RoutingOptions_Label.Location = new System.Drawing.Point(298, 120);
            RoutingOptions_Label.Name = "RoutingOptions_Label";
            RoutingOptions_Label.Size = new System.Drawing.Size(107, 15);
            RoutingOptions_Label.TabIndex = 8;
            RoutingOptions_Label.Text = "ROUTING Options";
            // 
            // EDRMSOptions_Label
            // 
            EDRMSOptions_Label.AutoSize = true;
            EDRMSOptions_Label.Location = new System.Drawing.Point(3, 185);
            EDRMSOptions_Label.Name = "EDRMSOptions_Label";
            EDRMSOptions_Label.Size = new System.Drawing.Size(97, 15);
            EDRMSOptions_Label.TabIndex = 4;
            EDRMSOptions_Label.Text = "Integration Options";
            // 
            // Buttons_FlowLayoutPanel
            // 
            Buttons_FlowLayoutPanel.AutoSize = true;
            Buttons_FlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Buttons_FlowLayoutPanel.Controls.Add(Close_Button);
            Buttons_FlowLayoutPanel.Controls.Add(Print_Button);
            Buttons_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Buttons_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            Buttons_FlowLayoutPanel.Location = new System.Drawing.Point(3, 344);
            Buttons_FlowLayoutPanel.Name = "Buttons_FlowLayoutPanel";
            Buttons_FlowLayoutPanel.Size = new System.Drawing.Size(596, 36);
            Buttons_FlowLayoutPanel.TabIndex = 1;
            Buttons_FlowLayoutPanel.WrapContents = false;
            // 
            // Close_Button
            // 
            Close_Button.AutoSize = true;
            Close_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Close_Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close_Button.Location = new System.Drawing.Point(498, 3);
            Close_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Close_Button.Name = "Close_Button";
            Close_Button.Size = new System.Drawing.Size(95, 30);
            Close_Button.TabIndex = 15;
            Close_Button.Text = "&Close";
            Main_ToolTip.SetToolTip(Close_Button, "Close this window");
            Close_Button.UseVisualStyleBackColor = true;
            Close_Button.Click += Close_Button_Click;
            // 
            // Print_Button
            // 
            Print_Button.AutoSize = true;
            Print_Button.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Print_Button.Location = new System.Drawing.Point(397, 3);
            Print_Button.MinimumSize = new System.Drawing.Size(95, 30);
            Print_Button.Name = "Print_Button";
            Print_Button.Size = new System.Drawing.Size(95, 30);
            Print_Button.TabIndex = 13;
            Print_Button.Text = "&Print";
            Main_ToolTip.SetToolTip(Print_Button, "Print this window");
            Print_Button.UseVisualStyleBackColor = true;
            Print_Button.Click += Print_Button_Click;
            // 
            // Main_TableLayoutPanel
            // 
            Main_TableLayoutPanel.AutoSize = true;
            Main_TableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Main_TableLayoutPanel.ColumnCount = 1;
            Main_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            Main_TableLayoutPanel.Controls.Add(Licensing_GroupBox, 0, 0);
            Main_TableLayoutPanel.Controls.Add(Buttons_FlowLayoutPanel, 0, 1);
            Main_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            Main_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            Main_TableLayoutPanel.RowCount = 2;
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            Main_TableLayoutPanel.Size = new System.Drawing.Size(602, 373);
            Main_TableLayoutPanel.TabIndex = 2;
            // 
            // Licensing_Form
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(602, 373);
            Controls.Add(Main_TableLayoutPanel);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Licensing_Form";
            Text = "Licensing Information";
            Licensing_GroupBox.ResumeLayout(false);
            Licensing_GroupBox.PerformLayout();
            CurrentLicense_TableLayoutPanel.ResumeLayout(false);
            CurrentLicense_TableLayoutPanel.PerformLayout();
            ConfigurationType_GroupBox.ResumeLayout(false);
            ConfigurationType_GroupBox.PerformLayout();
            ConfigurationType_TableLayoutPanel.ResumeLayout(false);
            ConfigurationType_TableLayoutPanel.PerformLayout();
            WorkstationName_FlowLayoutPanel.ResumeLayout(false);
            WorkstationName_FlowLayoutPanel.PerformLayout();
            ExpirationDate_FlowLayoutPanel.ResumeLayout(false);
            ExpirationDate_FlowLayoutPanel.PerformLayout();
            LicensedSeates_FlowLayoutPanel.ResumeLayout(false);
            LicensedSeates_FlowLayoutPanel.PerformLayout();
            Buttons_FlowLayoutPanel.ResumeLayout(false);
            Buttons_FlowLayoutPanel.PerformLayout();
            Main_TableLayoutPanel.ResumeLayout(false);
            Main_TableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
    }
    #endregion Designer Variables
}
