/*
 * Opens the lookups editor after an access check, and reports lookup tables that failed validation
 * or lookups that failed to load. RunKfiLookupsForm loads the lookups under a wait cursor and
 * warns about invalid tables while still opening the editor. It also sets the lookups'
 * IgnoreRefreshPeriod to zero while the form is shown. The message helpers build the warning text
 * and hand it to LoggingNotification.LogWarningAndShowUser.
 */
using PriraTor.Core.Common;
using PriraTor.Data.CsvDb;
using PriraTor.Desktop.Common.Identity;
using PriraTor.Desktop.Kfis.UI.WinForms;
using PriraTor.Desktop.Logging;
using PriraTor.Core.Settings;
using PriraTor.Data.CsvDb.Access;
using PriraTor.IO;
using PriraTor.Windows.Wpf;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Desktop.UI.Wpf;
using PriraTor.Kfis.UI;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PriraTor.Placeholders;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Kfis.UI
{
    internal static class LookupsEditorUtil
    {
        /// <summary>
        /// Nothing is shown when access is refused. Exceptions from loading or the form are logged
        /// and swallowed, and the finally turns the wait cursor off on every path.
        /// </summary>
        public static void RunKfiLookupsForm(AppContext app_context, IWin32Window owner, ILogger logger)
        {
            try
            {
                bool login_performed;
                if (UserSession.Instance.ApplyForAccess(AccessTypes.Kfi, app_context, owner, out login_performed, logger))
                {
                    try
                    {
                        Application.UseWaitCursor = true;
                        if (app_context.Lookups.Load(configure_transient: false))
                        {
                            // The wait cursor is cleared as soon as loading succeeds, so the
                            // invalid-table warning and the editor appear with a normal cursor.
                            Application.UseWaitCursor = false;
                            if (app_context.Lookups.InvalidTables.Any())
                            {
                                ShowInvalidLookupsMessage(app_context.Lookups.InvalidTables);
                            }

                            // IgnoreRefreshPeriod is zeroed while the editor is open and put back
                            // to its previous value once the form has closed.
                            var original_refresh_period = app_context.Lookups.IgnoreRefreshPeriod;
                            app_context.Lookups.IgnoreRefreshPeriod = 0;
                            using (var form = new Lookup_Form(app_context, logger))
                            {
                                logger.LogInformation("Showing Lookups Form");
                                try
                                {
                                    form.ShowLookupsEditor(owner);
                                }
                                finally
                                {
                                    logger.LogInformation("Lookups Form Closed");
                                }
                            }

                            app_context.Lookups.IgnoreRefreshPeriod = original_refresh_period;
                        }
                        else
                        {
                            // A false return from Load shows a failure message whose wording
                            // depends on the kind of backing database.
                            ShowLoadFailureMessage(app_context.Lookups);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.LogError("{ex}", ex);
                    }
                    finally
                    {
                        Application.UseWaitCursor = false;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }
        }

        /// <summary>
        /// Shows the invalid lookups message once the caller's current work is done (posted to the UI thread), so the
        /// lookups editor opens behind it; the task ends when the message is closed.
        /// </summary>
        public static Task ShowInvalidLookupsMessageAsync(IEnumerable<InvalidTableInfo> invalid_lookup_tables)
        {
            // Copies the tables to a list now, so a lazily evaluated sequence is enumerated on the
            // calling thread rather than when the posted callback runs.
            var tables = invalid_lookup_tables.ToList();
            var shown = new TaskCompletionSource();
            var context = SynchronizationContext.Current;
            void Show(object? _)
            {
                ShowInvalidLookupsMessage(tables);
                shown.TrySetResult();
            }
            // Without a synchronization context the message is shown immediately, and the returned
            // task is already complete.
            if (context is null)
            {
                Show(null);
            }
            else
            {
                context.Post(Show, null);
            }
            return shown.Task;
        }

        public static void ShowInvalidLookupsMessage(IEnumerable<InvalidTableInfo> invalid_lookup_tables)
        {
            var message_builder = new StringBuilder();
            message_builder.AppendLine("The following lookup files are invalid (they have possibly been manually modified/created) and will not be available for editing or searching in PriraTor: ");
            message_builder.AppendLine();
            // Each table contributes its path and only the first error's message. A null Errors
            // list prints "Unknown".
            foreach (InvalidTableInfo invalid_lookup in invalid_lookup_tables)
            {
                message_builder.AppendLine(invalid_lookup.FilePath);
                message_builder.Append("Reason: ");
                message_builder.AppendLine(invalid_lookup.Errors?.First().Message ?? "Unknown");
                message_builder.AppendLine();
            }

            message_builder.AppendLine();
            message_builder.AppendLine("Either manually repair the listed files or move/delete them out of the lookups folder to remove this warning.");
            LoggingNotification.LogWarningAndShowUser(message_builder.ToString(), "Invalid Lookups");
        }

        public static void ShowLoadFailureMessage(CsvDatabase lookups)
        {
            // Three cases: a shared backing that did connect gets the "load" wording; a 64-bit
            // process on CsvDatabaseAccessBacking gets the "cache" wording plus the database
            // engine install hint; everything else gets the plain "cache" wording.
            if (lookups.BackingDatabase is CsvSharedDatabaseBacking shared_db && shared_db.ConnectionEstablished)
            {
                LoggingNotification.LogWarningAndShowUser("Failed to load Lookups. Please see the error log for more detail.", ApplicationInstance.ApplicationInfo.ApplicationName + " - Lookup Load Failure");
            }
            else if (System.Environment.Is64BitProcess && lookups.BackingDatabase is CsvDatabaseAccessBacking)
            {
                LoggingNotification.LogWarningAndShowUser("Failed to cache Lookups. Please see the error log for more detail.\n\nNote: Installing the Microsoft Access Database Engine 2016 Redistributable (64-bit) may resolve this issue", ApplicationInstance.ApplicationInfo.ApplicationName + " - Lookup Cache Failure");
            }
            else
            {
                LoggingNotification.LogWarningAndShowUser("Failed to cache Lookups. Please see the error log for more detail.", ApplicationInstance.ApplicationInfo.ApplicationName + " - Lookup Cache Failure");
            }
        }
    }
}
