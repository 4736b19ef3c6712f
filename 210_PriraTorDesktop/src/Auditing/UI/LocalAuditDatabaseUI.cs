/*
 * Re-creates the local audit database file from a template after an admin password check and user
 * confirmation. The single public method creates the folder and saves the app settings. It then
 * asks for the Admin password and, if a file already exists, confirms and offers a backup into a
 * timestamped file under Backups. Finally it deletes the file, copies the template over it, and
 * runs the database and table set-up steps. Results go out through LoggingNotification, and any
 * exception that escapes is logged and shown by the outer catch.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Serialisers;
using PriraTor.Desktop.Dialogs;
using PriraTor.Desktop.Logging;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using Password_Dialog = PriraTor.Desktop.UI.WinForms.Password_Dialog;

namespace PriraTor.Desktop.Auditing.UI
{
    internal class LocalAuditDatabaseUI
    {
        private readonly AppContext _appContext;
        private readonly ILogger _logger;

        public LocalAuditDatabaseUI(AppContext app_context, ILogger logger)
        {
            _appContext = app_context;
            _logger = logger;
        }

        public void InitialiseWithPrompts(string database_folder, IWin32Window owner)
        {
            try
            {
                // CreateDirectory does nothing for a folder that already exists. It throws for a
                // null, empty or invalid path, which the outer catch then reports.
                Directory.CreateDirectory(database_folder);

                if (Directory.Exists(database_folder))
                {
                    // Settings are written before any prompt, so they are saved even when the user
                    // later cancels or enters a wrong password.
                    _appContext.SerialiseAndSaveAppSettings(_logger);

                    // The name uses local time to the second: year, month, day, an underscore,
                    // then hours, minutes and seconds. It is built even when no backup is taken.
                    var backupFile = PathUtil.Combine(_appContext.CommonDataFolder, "Backups", $@"{DateTime.Now:yyyyMMdd_HHmmss}_PriraTor_Audit.mdb");

                    using (var passwordDialog = new Password_Dialog(_appContext, _logger))
                    {
                        // A single Admin identity is checked; a null configured password becomes
                        // an empty string.
                        var users = new[]
                        {
                            new UserIdentity
                            {
                                Name = "Admin",
                                Password = _appContext.AppConfig.AdminPassword ?? string.Empty
                            }
                        };
                        // Only a true result lets re-initialisation go ahead; otherwise the method
                        // ends and nothing on disk changes.
                        if (passwordDialog.EnterPasswords(owner, users, "Enter Password", 3, _appContext.AppConfig.KioskMode, false, out _, out _))
                        {
                            // The file path comes from the audit directory query, not from
                            // database_folder, which is only created and checked above.
                            var dbPath = AuditDatabase.LocalFilePath(new AuditDirectoryQuery(_appContext).Execute());

                            // Confirmation is asked only for an existing file; a missing file goes
                            // straight to creation.
                            if (File.Exists(dbPath))
                            {
                                var dialogResult = MessageBox.Show(@"Are you sure you want re-initialise the audit database?", ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButtons.YesNo);

                                if (dialogResult == DialogResult.Yes)
                                {
                                    DialogResult dbResult = MessageBox.Show(@"Do you want to a make a backup copy first?", ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButtons.YesNoCancel);

                                    // Cancel aborts everything, Yes backs up and continues, and No
                                    // continues without a backup.
                                    if (dbResult == DialogResult.Cancel)
                                    {
                                        return;
                                    }
                                    if (dbResult == DialogResult.Yes)
                                    {
                                        File.Copy(dbPath, backupFile, true);
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }

                            // Delete comes before the copy, so a failed copy leaves no database
                            // file, and the check below reports that.
                            File.Delete(dbPath);
                            File.Copy(ApplicationInstance.ApplicationFolders.AuditTemplatePath, dbPath, true);

                            if (File.Exists(dbPath))
                            {
                                // If this returns false, no message is shown here and the tables
                                // are not created.
                                if (AuditDatabase.InitialiseMissingDatabase(dbPath, ApplicationInstance.ApplicationFolders.AuditTemplatePath, _appContext.AppConfig.AuditUseOdbc, _logger))
                                {
                                    try
                                    {
                                        AuditDatabase.CreateMissingTables(_appContext);
                                        LoggingNotification.LogInformationAndShowUser($"The audit database has been re-initialised.", ApplicationInstance.ApplicationInfo.ApplicationName);
                                    }
                                    catch (Exception ex)
                                    {
                                        // A 64-bit process that is not using ODBC gets an extra
                                        // hint about installing the database engine.
                                        if (System.Environment.Is64BitProcess && !_appContext.AppConfig.AuditUseOdbc)
                                        {
                                            LoggingNotification.LogWarningAndShowUser($"Unable to initialise audit database '{dbPath}' - {ex.Message}\n\nNote: Installing the Microsoft Access Database Engine 2016 Redistributable (64-bit) may resolve this issue", ApplicationInstance.ApplicationInfo.ApplicationName + " - Failed to Initialise Database");
                                        }
                                        else
                                        {
                                            LoggingNotification.LogWarningAndShowUser($"Unable to initialise audit database '{dbPath}' - {ex.Message}", ApplicationInstance.ApplicationInfo.ApplicationName + " - Failed to Initialise Database");
                                        }
                                    }
                                }
                            }
                            else // failed to create new db file
                            {
                                LoggingNotification.LogWarningAndShowUser($"Unable to copy '{ApplicationInstance.ApplicationFolders.AuditTemplatePath}' to '{dbPath}'", ApplicationInstance.ApplicationInfo.ApplicationName);
                            }
                        }
                    }
                }
                else
                {
                    LoggingNotification.LogWarningAndShowUser(@"Audit Directory specified does not exist.
Please reselect a valid audit directory.", string.Empty);
                }

            }
            catch(Exception ex)
            {
                // Any other failure, including during backup or delete, is logged and shown to the
                // user.
                _logger.LogError(ex, ex.ToString());
                // The error box is owned by the calling window.
                MessageBox.Show(owner, $"Unable to re-initialise the audit database - {ex.Message}", ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
