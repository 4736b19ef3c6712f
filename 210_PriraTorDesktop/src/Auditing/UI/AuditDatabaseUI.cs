/*
 * Provides two desktop entry points for the audit database. The first re-initialises the database
 * after an Admin password check and confirmation prompts. The second opens the report criteria
 * form for users granted reporting access. Both catch every exception and log it; only the
 * re-initialisation path also shows the error in a message box.
 */
namespace PriraTor.Desktop.Auditing.UI
{
    using Core.Auditing;
    using Core.Common;
    using Core.Common.Identity;
    using Core.Settings;
    using Desktop.Common.Identity;
    using Desktop.Logging;
    using Desktop.UI.WinForms;
    using PriraTor.Configuration.Models;
    using PriraTor.Desktop.Auditing.UI.WinForms;
    using PriraTor.IO;
    using Microsoft.Extensions.Logging;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using AppContext = PriraTor.Core.Common.AppContext;

    internal class AuditDatabaseUI
    {
        private readonly AppContext _appContext;

        private readonly ILogger _logger;

        public AuditDatabaseUI(AppContext app_context, ILogger logger)
        {
            _appContext = app_context;
            _logger = logger;
        }

        /// <summary>
        /// Saves the app settings and asks for the Admin password before any change is made.
        /// Exceptions are logged and shown to the user.
        /// </summary>
        public void InitialiseWithPrompts(string database_folder, IWin32Window owner)
        {
            try
            {
                // CreateDirectory does nothing when the folder already exists, so the Exists check
                // that follows catches only a folder that could not be created.
                Directory.CreateDirectory(database_folder);
                if (Directory.Exists(database_folder))
                {
                    SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                    using (Password_Dialog password_Dialog = new Password_Dialog(_appContext, _logger))
                    {
                        // The dialog checks against a single Admin identity; a null admin password
                        // is compared as an empty string.
                        List<UserIdentity> identities = [
                            new UserIdentity()
                            {
                                Name = "Admin",
                                Password = _appContext.AppConfig.AdminPassword is not null ? (string)_appContext.AppConfig.AdminPassword : string.Empty
                            }
                        ];
                        // Nothing further happens unless the dialog reports that a valid password
                        // was entered; kiosk mode being enabled is passed through to the dialog.
                        if (password_Dialog.EnterPasswords(owner, identities, "Enter Password", 3, _appContext.AppConfig.KioskMode != KioskModes.Disabled, false, out UserIdentity user_identity, out bool auto_login))
                        {
                            // A missing database is initialised without prompts. An existing one
                            // needs Yes to the first question, then Yes to back up first or No to
                            // skip the backup; Cancel leaves initialise false and stops the
                            // rebuild.
                            bool initialise = true;
                            if (_appContext.AuditDatabaseWriter.DatabaseExists)
                            {
                                initialise = false;
                                if (MessageBox.Show("Are you sure you want re-initialise the audit database?", ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    DialogResult dialogResult = MessageBox.Show("Do you want to a make a backup copy first?", ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButtons.YesNoCancel);
                                    if (dialogResult != DialogResult.Cancel)
                                    {
                                        if (dialogResult == DialogResult.Yes)
                                        {
                                            // The backup goes into the Backups subfolder of the
                                            // common data folder before the database is rebuilt.
                                            _appContext.AuditDatabaseWriter.BackupTo(PathUtil.Combine(_appContext.CommonDataFolder, "Backups"));
                                        }
                                        initialise = true;
                                    }
                                }
                            }

                            if (initialise)
                            {
                                bool repeat = true;
                                // Each failed attempt shows its errors. The loop retries only when
                                // the process is 64-bit and the current provider is legacy, after
                                // switching to the provider chosen by SelectAuditDatabase.
                                while (repeat)
                                {
                                    repeat = false;
                                    var result = _appContext.AuditDatabaseWriter.InitialiseDatabase();
                                    if (result.IsSuccess)
                                    {
                                        LoggingNotification.LogInformationAndShowUser("The audit database has been re-initialised.", ApplicationInstance.ApplicationInfo.ApplicationName);
                                    }
                                    else
                                    {
                                        LoggingNotification.LogWarningAndShowUser(string.Join(Environment.NewLine, from e in result.Errors select e.Message) ?? "", ApplicationInstance.ApplicationInfo.ApplicationName + " - Failed to Initialise Database");
                                        if (Environment.Is64BitProcess && _appContext.AuditDatabaseWriter.IsLegacyProvider)
                                        {
                                            repeat = true;
                                            _logger.LogInformation("Attempting to switch database providers");
                                            _appContext.AuditDatabaseWriter.UpdateProvider(SelectAuditDatabase.ProviderFrom(_appContext, _logger));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser("Audit Directory specified does not exist.\nPlease reselect a valid audit directory.", string.Empty);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                MessageBox.Show(owner, $"Unable to re-initialise the audit database - {ex.Message}", ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void RunAuditReportingForm(IWin32Window owner)
        {
            try
            {
                // The identity returned by the access check is discarded; only the yes or no
                // decides whether the form opens.
                if (UserSession.Instance.ApplyForAccess(AccessTypes.Reporting, _appContext, owner, out var _, _logger))
                {
                    // The reader lives as long as the form and is disposed after the form closes.
                    using (AuditDatabaseReader auditDatabase = SelectAuditDatabase.ReaderFrom(_appContext, _logger))
                    {
                        using (ReportCriteria_Form reportCriteria_Form = new ReportCriteria_Form(_appContext, auditDatabase, _logger))
                        {
                            _logger.LogInformation("Showing Report Criteria Form");
                            try
                            {
                                reportCriteria_Form.ShowReportForm(owner);
                            }
                            finally
                            {
                                _logger.LogInformation("Report Criteria Form Closed");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }
    }
}
