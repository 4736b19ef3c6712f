/*
 * Writes document-processing events as rows in audit tables (Completed_Work, Current_Work,
 * Deleted_Work, Routed_Work) through the application context's audit database. Each method opens
 * its own connection and builds one INSERT or DELETE by joining SqlValue.Quote'd values into SQL
 * text. It runs that statement through SqlQuery.ExecuteNonQueryNoThrow and closes the connection.
 * A successful statement returns true at once. Any other outcome records an error message and
 * falls through to a single warning through the event notifier, then returns false. Exceptions
 * raised while connecting, or while building or running the statement, are caught and logged
 * rather than passed to the caller.
 */
using System;
using System.IO;
using System.Linq;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Data;
using PriraTor.Data.Windows;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing
{

    /// <summary>
    /// Stateless static class. All five methods repeat the same connection, error-message and
    /// warning pattern, so a change to that pattern usually has to be made in each of them.
    /// </summary>
    public static class AuditEvents
    {
        /// <summary>
        /// Inserts one Completed_Work row for a finished document, built from event_params plus the
        /// current Windows user name and machine name. It returns true only when the insert
        /// succeeds; otherwise it raises a warning naming Completed_Work and returns false.
        /// </summary>
        public static bool WriteCompletedDocumentEvent(
           PriraTor.Core.Common.AppContext app_context,
           CompletedDocumentAuditEventParams event_params,
           IEventNotifier event_notifier,
           ILogger logger)
        {
            // ConnectNoThrow fills this when the connection cannot be opened, and any later
            // failing step overwrites it, so the warning carries the text of the most recent
            // failure.
            string error_message = string.Empty;

            try
            {
                // A null connection is treated as failure: the whole body is skipped and the
                // warning uses the message that ConnectNoThrow set.
                using (var connection = app_context.AuditDatabase.ConnectNoThrow(app_context, out error_message))
                {
                    if (connection is object)
                    {
                        try
                        {
                            var sql_date = new SqlDate(logger);
                            // Looked up from the open connection. It goes into the statement
                            // unquoted, so it reaches the database as SQL text rather than as a
                            // string value, and it is also passed to PrepareDateForOracle. A
                            // SqlDateKeywordException thrown here is handled by the inner catch.
                            string date_keyword = sql_date.CurrentDateKeywordForConnection(connection);

                            // A null KfiIndexFiles becomes empty, and null, empty or
                            // whitespace-only entries are dropped. Example: { " ", "A", null, "B",
                            // "C" } becomes { "A", "B", "C" }, so "A" goes to KFI_Index_File, "B"
                            // goes to KFI_Index_File2, and "C" is not stored.
                            var kfi_file_keys = (event_params.KfiIndexFiles ?? Array.Empty<string>())
                                .Where(k => !string.IsNullOrWhiteSpace(k))
                                .ToArray();

                            // The quoted '/' and ':' are literal characters, so the separators
                            // stay fixed whatever the current culture's separators are. HH uses
                            // the 24-hour clock, so 2:07:09 PM is written as 14:07:09.
                            var dt_str = event_params.FileCreatedDate.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");
                            var file_date = SqlDate.PrepareDateForOracle(dt_str, date_keyword);

                            // Positional: these 25 entries must stay in the same order as the 25
                            // columns in the INSERT below. For example, entries 16 and 21 both
                            // hold the Windows user name, for Processed_By and Operator_Name.
                            // FileSize, PageCount and ElapsedTime are interpolated unquoted, while
                            // KeyStrokes and ZoneErrors are turned into text and then quoted. A
                            // missing KFI key is written as a quoted empty string.
                            var pVals = new string[] {
                        date_keyword,
                        SqlValue.Quote(event_params.JobOrRouteName),
                        SqlValue.Quote(event_params.ModuleType),
                        SqlValue.Quote(event_params.DestinationName),
                        SqlValue.Quote(event_params.InputFilename),
                        SqlValue.Quote(event_params.InputDirectory),
                        SqlValue.Quote(event_params.OutputFilename),
                        SqlValue.Quote(event_params.OutputDirectory),
                        SqlValue.Quote(event_params.OutputEmail),
                        SqlValue.Quote(event_params.OutputFtpServer),
                        SqlValue.Quote(event_params.FileType),
                        $"{event_params.FileSize}",
                        $"{event_params.PageCount}",
                        $"{event_params.ElapsedTime}",
                        SqlValue.Quote(event_params.RuleName),
                        SqlValue.Quote(System.Environment.UserName),
                        SqlValue.Quote(kfi_file_keys.FirstOrDefault() ?? string.Empty),
                        SqlValue.Quote(kfi_file_keys.Skip(1).FirstOrDefault() ?? string.Empty),
                        SqlValue.Quote($"{event_params.KeyStrokes}"),
                        SqlValue.Quote(System.Environment.MachineName),
                        SqlValue.Quote(System.Environment.UserName),
                        SqlValue.Quote($"{event_params.ZoneErrors}"),
                        SqlValue.Quote(event_params.ScannerSettings),
                        SqlValue.Quote(event_params.EnhancementSettings),
                        file_date
                    };

                            logger.LogInformation("File Date = " + file_date);

                            // Adding or removing an entry without the matching column breaks the
                            // insert. Reordering entries moves values into other columns.
                            var inputs = string.Join(", ", pVals);
                            var insert_string = "Insert into Completed_Work (Date_Time, Job_Type, Module_Type, Other_Destination, Input_Filename, Input_Directory, Output_Filename, Output_Directory, Output_Email_Address, Output_FTPServer_Address, Output_File_Format, Output_File_Size, Number_Of_Pages, Elapsed_Time, Routing_Rulename, Processed_By, KFI_Index_File, KFI_Index_File2, Key_Strokes, Workstation_Name, Operator_Name, Zone_Errors, Scanner_Settings, Enhancement_Settings, File_Creation_Date_Time) values (" + inputs + ")";

                            var sql = new SqlQuery(logger);
                            var result = sql.ExecuteNonQueryNoThrow(connection, insert_string);

                            if (result.Succeeded)
                                return true;

                            error_message = result.ErrorMessage;
                            // Logs the full statement at debug level together with the output file
                            // name, so a failed insert can be inspected. The warning raised later
                            // carries only the error text.
                            logger.LogDebug($"Command String for failed update (Filename: {SqlValue.Quote(Path.GetFileName(event_params.OutputFilename))}): {insert_string}");
                        }
                        catch (SqlDateKeywordException ex)
                        {
                            // Only date keyword failures are handled here, with details logged
                            // through SqlDateLogging. Any other exception passes through the
                            // finally block and reaches the outer catch.
                            var sql_date_logging = new SqlDateLogging(logger);
                            sql_date_logging.LogKeywordException(connection, ex);
                            error_message = ex.Message;
                        }
                        finally
                        {
                            // Runs on every exit from the inner try, including the early return
                            // true, and before the using block disposes the connection.
                            connection.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything thrown while connecting, building or running the statement. It
                // logs the full exception and keeps only its message for the warning.
                logger.LogError(ex, ex.ToString());
                error_message = ex.Message;
            }

            // Reached on every unsuccessful path. The warning names the table and carries the last
            // recorded error message.
            event_notifier.NotifyWarning(new NotificationEvent("Failed to update Completed_Work table - " + error_message, ApplicationInstance.ApplicationInfo.ApplicationName));

            return false;
        }

        /// <summary>
        /// Deletes the Current_Work rows matching job_name, the current machine name and the
        /// current Windows user. The delete is narrowed to one file name unless the name part of
        /// input_filename is "*". This method has no date keyword step, so it has no
        /// SqlDateKeywordException handler, and every exception goes to the outer catch.
        /// </summary>
        public static bool RemoveFileFromCurrentWorkAuditTable(
            PriraTor.Core.Common.AppContext app_context,
            string job_name,
            string input_filename,
            IEventNotifier event_notifier,
            ILogger logger)
        {
            string error_message = string.Empty;

            try
            {
                using (var connection = app_context.AuditDatabase.ConnectNoThrow(app_context, out error_message))
                {
                    if (connection is object)
                    {
                        try
                        {
                            var delete_query = "delete from Current_Work where Job_Type = " + SqlValue.Quote(job_name) + " and Workstation_Name = " + SqlValue.Quote(System.Environment.MachineName) + " and Operator_Name = " + SqlValue.Quote(System.Environment.UserName);
                            // Only the name part is compared, so any directory in input_filename
                            // is ignored. Example: @"scans\a.tif" adds a File_Name filter for the
                            // quoted 'a.tif'. By contrast, @"scans\*" or "*" adds no file filter
                            // and removes every row for this job, workstation and operator.
                            if (Path.GetFileName(input_filename) != "*")
                                delete_query = delete_query + " and File_Name = " + SqlValue.Quote(Path.GetFileName(input_filename));

                            var sql = new SqlQuery(logger);
                            var result = sql.ExecuteNonQueryNoThrow(connection, delete_query);
                            if (result.Succeeded)
                                return true;

                            error_message = result.ErrorMessage;
                            // Logs the full delete statement at debug level for diagnosis; the
                            // warning below gets only the error text.
                            logger.LogDebug($"Command String for failed update (Filename: " + SqlValue.Quote(Path.GetFileName(input_filename)) + "): " + delete_query);
                        }
                        finally
                        {
                            connection.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
                error_message = ex.Message;
            }

            event_notifier.NotifyWarning(new NotificationEvent("Failed to update Current_Work statistics - " + error_message, ApplicationInstance.ApplicationInfo.ApplicationName));

            return false;
        }

        /// <summary>
        /// Inserts a Current_Work row for a file: the fixed Module_Type 'PRO', the machine and user
        /// names, the bare file name, and input_filename exactly as given for File_Path. Date_Time
        /// gets the date keyword and File_Creation_Date_Time gets the file's creation time.
        /// </summary>
        public static bool AddFileToCurrentWorkAuditTable(
            PriraTor.Core.Common.AppContext app_context,
            string job_name,
            string input_filename,
            DateTime file_created_date,
            IEventNotifier event_notifier,
            ILogger logger)
        {
            string error_message = string.Empty;

            try
            {
                using (var connection = app_context.AuditDatabase.ConnectNoThrow(app_context, out error_message))
                {
                    if (connection is object)
                    {
                        try
                        {
                            var sql_date = new SqlDate(logger);
                            string date_keyword = sql_date.CurrentDateKeywordForConnection(connection);

                            var dt_str = file_created_date.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");
                            var file_date = SqlDate.PrepareDateForOracle(dt_str, date_keyword);

                            // Eight values in the same order as the eight columns in the INSERT.
                            var pVals = new string[] {
                        SqlValue.Quote(job_name),
                        "'PRO'",
                        SqlValue.Quote(System.Environment.MachineName),
                        SqlValue.Quote(System.Environment.UserName),
                        SqlValue.Quote(Path.GetFileName(input_filename)),
                        SqlValue.Quote(input_filename),
                        date_keyword,
                        file_date
                    };

                            var inputs = string.Join(", ", pVals);
                            var insert_string = "Insert into Current_Work (Job_Type, Module_Type, Workstation_Name, Operator_Name, File_Name, File_Path, Date_Time, File_Creation_Date_Time) values (" + inputs + ")";

                            var sql = new SqlQuery(logger);
                            var result = sql.ExecuteNonQueryNoThrow(connection, insert_string);

                            if (result.Succeeded)
                                return true;

                            error_message = result.ErrorMessage;
                            logger.LogDebug($"Command String for failed update (Filename: {SqlValue.Quote(Path.GetFileName(input_filename))}): {insert_string}");
                        }
                        catch (SqlDateKeywordException ex)
                        {
                            var sql_date_logging = new SqlDateLogging(logger);
                            sql_date_logging.LogKeywordException(connection, ex);
                            error_message = ex.Message;
                        }
                        finally
                        {
                            connection.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
                error_message = ex.Message;
            }

            event_notifier.NotifyWarning(new NotificationEvent("Failed to update Current_Work statistics - " + error_message, ApplicationInstance.ApplicationInfo.ApplicationName));

            return false;
        }

        /// <summary>
        /// Same row shape and steps as AddFileToCurrentWorkAuditTable, but it writes to
        /// Deleted_Work and raises a warning naming Deleted_Work.
        /// </summary>
        public static bool AddFileToDeletedWorkAuditTable(
            PriraTor.Core.Common.AppContext app_context,
            string job_name,
            string input_filename,
            DateTime file_created_date,
            IEventNotifier event_notifier,
            ILogger logger)
        {
            string error_message = string.Empty;

            try
            {
                using (var connection = app_context.AuditDatabase.ConnectNoThrow(app_context, out error_message))
                {
                    if (connection is object)
                    {
                        try
                        {
                            var sql_date = new SqlDate(logger);
                            string date_keyword = sql_date.CurrentDateKeywordForConnection(connection);

                            var dt_str = file_created_date.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");
                            var file_date = SqlDate.PrepareDateForOracle(dt_str, date_keyword);

                            var pVals = new string[] {
                        SqlValue.Quote(job_name),
                        "'PRO'",
                        SqlValue.Quote(System.Environment.MachineName),
                        SqlValue.Quote(System.Environment.UserName),
                        SqlValue.Quote(Path.GetFileName(input_filename)),
                        SqlValue.Quote(input_filename),
                        date_keyword,
                        file_date
                    };

                            var inputs = string.Join(", ", pVals);
                            var insert_string = "Insert into Deleted_Work (Job_Type, Module_Type, Workstation_Name, Operator_Name, File_Name, File_Path, Date_Time, File_Creation_Date_Time) values (" + inputs + ")";

                            var sql = new SqlQuery(logger);
                            var result = sql.ExecuteNonQueryNoThrow(connection, insert_string);

                            if (result.Succeeded)
                                return true;

                            error_message = result.ErrorMessage;
                            logger.LogDebug($"Command String for failed update (Filename: {SqlValue.Quote(Path.GetFileName(input_filename))}): {insert_string}");
                        }
                        catch (SqlDateKeywordException ex)
                        {
                            var sql_date_logging = new SqlDateLogging(logger);
                            sql_date_logging.LogKeywordException(connection, ex);
                            error_message = ex.Message;
                        }
                        finally
                        {
                            connection.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
                error_message = ex.Message;
            }

            event_notifier.NotifyWarning(new NotificationEvent("Failed to update Deleted_Work statistics - " + error_message, ApplicationInstance.ApplicationInfo.ApplicationName));

            return false;
        }

        /// <summary>
        /// Same as AddFileToCurrentWorkAuditTable, plus two columns, Routed_To_Job_Type and
        /// Routed_To_File_Path, taken from routed_to_job_name and routed_to_file_path, and written
        /// to Routed_Work.
        /// </summary>
        public static bool AddFileToRoutedWorkAuditTable(
            PriraTor.Core.Common.AppContext app_context,
            string job_name,
            string input_filename,
            DateTime file_created_date,
            string routed_to_job_name,
            string routed_to_file_path,
            IEventNotifier event_notifier,
            ILogger logger)
        {
            string error_message = string.Empty;

            try
            {
                using (var connection = app_context.AuditDatabase.ConnectNoThrow(app_context, out error_message))
                {
                    if (connection is object)
                    {
                        try
                        {
                            var sql_date = new SqlDate(logger);
                            string date_keyword = sql_date.CurrentDateKeywordForConnection(connection);

                            var dt_str = file_created_date.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");
                            var file_date = SqlDate.PrepareDateForOracle(dt_str, date_keyword);

                            // Ten values in column order; the last two are the routing target's
                            // job name and file path.
                            var pVals = new string[] {
                        SqlValue.Quote(job_name),
                        "'PRO'",
                        SqlValue.Quote(System.Environment.MachineName),
                        SqlValue.Quote(System.Environment.UserName),
                        SqlValue.Quote(Path.GetFileName(input_filename)),
                        SqlValue.Quote(input_filename),
                        date_keyword,
                        file_date,
                        SqlValue.Quote(routed_to_job_name),
                        SqlValue.Quote(routed_to_file_path)
                    };

                            var inputs = string.Join(", ", pVals);
                            var insert_string = "Insert into Routed_Work (Job_Type, Module_Type, Workstation_Name, Operator_Name, File_Name, File_Path, Date_Time, File_Creation_Date_Time, Routed_To_Job_Type, Routed_To_File_Path) values (" + inputs + ")";

                            var sql = new SqlQuery(logger);
                            var result = sql.ExecuteNonQueryNoThrow(connection, insert_string);

                            if (result.Succeeded)
                                return true;

                            error_message = result.ErrorMessage;
                            logger.LogDebug($"Command String for failed update (Filename: {SqlValue.Quote(Path.GetFileName(input_filename))}): {insert_string}");
                        }
                        catch (SqlDateKeywordException ex)
                        {
                            var sql_date_logging = new SqlDateLogging(logger);
                            sql_date_logging.LogKeywordException(connection, ex);
                            error_message = ex.Message;
                        }
                        finally
                        {
                            connection.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
                error_message = ex.Message;
            }

            event_notifier.NotifyWarning(new NotificationEvent("Failed to update Routed_Work statistics - " + error_message, ApplicationInstance.ApplicationInfo.ApplicationName));

            return false;
        }
    }
}
