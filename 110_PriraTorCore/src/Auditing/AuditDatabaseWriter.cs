/*
 * Builds SQL statements for the audit tables Completed_Work, Current_Work, Deleted_Work and
 * Routed_Work, and runs them through a replaceable IAuditDatabaseProvider. Each write method
 * builds its values as SQL text in the same order as its column list, joins them with commas, logs
 * the statement at debug level, then executes it. Date values come from the provider's
 * DateNowFunction and QuoteDateValue, so the SQL dialect follows whichever provider is current.
 * Each write method catches exceptions, logs them and returns a failed Result instead of throwing.
 * UpdateProvider clears the old provider's pool before the swap, and every later call reads the
 * new provider.
 */
using System;
using System.IO;
using System.Linq;
using PriraTor.Data;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing
{
    public class AuditDatabaseWriter
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Not readonly because UpdateProvider replaces it; every member reads it at call time, so
        /// a swap affects all later writes.
        /// </summary>
        private IAuditDatabaseProvider _auditDatabaseProvider;
        
        public AuditDatabaseWriter(IAuditDatabaseProvider audit_database_provider, ILogger logger)
        {
            _auditDatabaseProvider = audit_database_provider;
            _logger = logger;
        }
        
        /// <summary>
        /// Delegates to the current provider, so the answer can change after UpdateProvider;
        /// NullAuditDatabaseProvider reports false.
        /// </summary>
        public bool DatabaseExists => _auditDatabaseProvider.DatabaseExists;
            
        /// <summary>
        /// Decided by the runtime type of the current provider, so it also changes after
        /// UpdateProvider.
        /// </summary>
        public bool IsLegacyProvider => _auditDatabaseProvider is AccessAuditDatabase;

                
        /// <summary>
        /// Inserts one Completed_Work row from the event. The result is Ok when ExecuteNonQuery
        /// returns without throwing; the affected row count is not checked.
        /// </summary>
        public Result WriteCompletedDocumentEvent(CompletedDocumentAuditEventParams event_params)
        {
            try
            {
                // Fetched once and used both as the Date_Time value and as input to
                // PrepareDateForOracle. On the ODBC provider, the first call opens a connection to
                // detect the dialect.
                var current_date_function = _auditDatabaseProvider.DateNowFunction();
                // Blank and whitespace entries are dropped before the first two are picked. For
                // example ["", "a.kfi", "b.kfi", "c.kfi"] gives KFI_Index_File a.kfi and
                // KFI_Index_File2 b.kfi, and c.kfi is not written. An empty array gives two empty
                // strings.
                var input_files = event_params.KfiIndexFiles.Where(f => !string.IsNullOrWhiteSpace(f)).ToArray();
                // The slashes and colons are quoted in the format string, so they stay literal
                // whatever the current culture's date and time separators are.
                var output_filename_date = event_params.FileCreatedDate.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");
                // file_date goes into the values list without further quoting, so whatever
                // SqlDate.PrepareDateForOracle returns must already be a complete SQL expression.
                var file_date = SqlDate.PrepareDateForOracle(output_filename_date, current_date_function);

                // There are 25 values, matched by position to the 25 columns in the query.
                // FileSize, PageCount and ElapsedTime go in as bare numbers, while KeyStrokes and
                // ZoneErrors are quoted as text. UserName is used twice, for Processed_By and for
                // Operator_Name.
                string[] added_fields = new string[]
                {
                    current_date_function,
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
                    SqlValue.Quote(input_files.FirstOrDefault() ?? string.Empty),
                    SqlValue.Quote(input_files.Skip(1).FirstOrDefault() ?? string.Empty),
                    SqlValue.Quote($"{event_params.KeyStrokes}"),
                    SqlValue.Quote(System.Environment.MachineName),
                    SqlValue.Quote(System.Environment.UserName),
                    SqlValue.Quote($"{event_params.ZoneErrors}"),
                    SqlValue.Quote(event_params.ScannerSettings),
                    SqlValue.Quote(event_params.EnhancementSettings),
                    file_date
                };
                
                _logger.LogInformation("File Date = " + file_date);
                 
                // Columns and values are paired only by position, so adding a column means adding
                // its value at the same index in added_fields.
                var query = "Insert into Completed_Work " +
                    "(Date_Time, Job_Type, Module_Type, Other_Destination, Input_Filename, Input_Directory, Output_Filename, Output_Directory, Output_Email_Address, Output_FTPServer_Address, Output_File_Format," +
                    " Output_File_Size, Number_Of_Pages, Elapsed_Time, Routing_Rulename, Processed_By, KFI_Index_File, KFI_Index_File2, Key_Strokes, Workstation_Name, Operator_Name, Zone_Errors, Scanner_Settings, Enhancement_Settings, File_Creation_Date_Time) " +
                    "values (" + string.Join(", ", added_fields) + ")";

                // Only the file-name part of OutputFilename is used to label the log entry; the
                // full statement follows.
                _logger.LogDebug("Command String for update (Filename: " + SqlValue.Quote(Path.GetFileName(event_params.OutputFilename)) + "): " + query);
                
                _auditDatabaseProvider.ExecuteNonQuery(query);

                return Result.Ok();
            }
            catch (Exception ex)
            {
                // The exception is logged, then wrapped in ExceptionalError, which converts
                // implicitly to a failed Result.
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        /// <summary>
        /// Deletes Current_Work rows for this job on this machine by this user, narrowed to one
        /// file unless the file name is a wildcard.
        /// </summary>
        public Result RemoveFileFromCurrentWorkAuditTable(string job_name, string input_filename)
        {
            try
            {
                var query = $"delete from Current_Work where Job_Type = {SqlValue.Quote(job_name)} and Workstation_Name = {SqlValue.Quote(System.Environment.MachineName)}" + 
                            $" and Operator_Name = {SqlValue.Quote(System.Environment.UserName)}";

                // GetFileName strips the directory, so rows match on the bare name, which is what
                // AddFileToCurrentWorkAuditTable stores in File_Name.
                var filename = Path.GetFileName(input_filename);
                
                // When the name part is exactly "*" (for example input "C:\in\*"), no File_Name
                // condition is added, and every row for the job, workstation and operator is
                // deleted.
                if (filename != "*")
                {
                    query +=  $" and File_Name = {SqlValue.Quote(filename)}";
                }
                
                _logger.LogDebug("Command String for update (Filename: '" + filename + "'): " + query);
                
                _auditDatabaseProvider.ExecuteNonQuery(query);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        /// <summary>
        /// Inserts one Current_Work row. Module_Type is the fixed literal 'PRO', File_Name holds
        /// the bare name and File_Path the full input path, which gives
        /// RemoveFileFromCurrentWorkAuditTable its match on name.
        /// </summary>
        public Result AddFileToCurrentWorkAuditTable(string job_name, string input_filename, DateTime file_created_date)
        {
            try
            {
                var filename = Path.GetFileName(input_filename);
                var output_filename_date = file_created_date.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");

                string[] added_fields = new string[]
                {
                    SqlValue.Quote(job_name),    
                    "'PRO'",
                    SqlValue.Quote(System.Environment.MachineName),
                    SqlValue.Quote(System.Environment.UserName),
                    SqlValue.Quote(filename),
                    SqlValue.Quote(input_filename),
                    _auditDatabaseProvider.DateNowFunction(),
                    _auditDatabaseProvider.QuoteDateValue(output_filename_date)
                };
                
                var query = "Insert into Current_Work " +
                    "(Job_Type, Module_Type, Workstation_Name, Operator_Name, File_Name, File_Path, Date_Time, File_Creation_Date_Time) " +
                    "values (" + string.Join(", ", added_fields) + ")";
                
                _logger.LogDebug("Command String for update (Filename: '" + filename + "'): " + query);
                
                _auditDatabaseProvider.ExecuteNonQuery(query);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        /// <summary>
        /// Same columns and values as AddFileToCurrentWorkAuditTable, written to Deleted_Work
        /// instead.
        /// </summary>
        public Result AddFileToDeletedWorkAuditTable(string job_name, string input_filename, DateTime file_created_date)
        {
            try
            {
                var filename = Path.GetFileName(input_filename);
                var output_filename_date = file_created_date.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");

                string[] added_fields = new string[]
                {
                    SqlValue.Quote(job_name), 
                    "'PRO'",
                    SqlValue.Quote(System.Environment.MachineName),
                    SqlValue.Quote(System.Environment.UserName),
                    SqlValue.Quote(filename),
                    SqlValue.Quote(input_filename),
                    _auditDatabaseProvider.DateNowFunction(),
                    _auditDatabaseProvider.QuoteDateValue(output_filename_date)
                };
                
                var query = "Insert into Deleted_Work " +
                    "(Job_Type, Module_Type, Workstation_Name, Operator_Name, File_Name, File_Path, Date_Time, File_Creation_Date_Time) " +
                    "values (" + string.Join(", ", added_fields) + ")";

                _logger.LogDebug("Command String for update (Filename: '" + filename + "'): " + query);

                _auditDatabaseProvider.ExecuteNonQuery(query);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        /// <summary>
        /// Same eight leading columns as the Current_Work insert, plus the target job and target
        /// path as the last two values.
        /// </summary>
        public Result AddFileToRoutedWorkAuditTable(string job_name, string input_filename, DateTime file_created_date, string routed_to_job_name, string routed_to_file_path)
        {
            try
            {
                var filename = Path.GetFileName(input_filename);
                var output_filename_date = file_created_date.ToString("yyyy'/'MM'/'dd HH':'mm':'ss");

                string[] added_fields = new string[]
                {
                    SqlValue.Quote(job_name),
                    "'PRO'",
                    SqlValue.Quote(System.Environment.MachineName),
                    SqlValue.Quote(System.Environment.UserName),
                    SqlValue.Quote(filename),
                    SqlValue.Quote(input_filename),
                    _auditDatabaseProvider.DateNowFunction(),
                    _auditDatabaseProvider.QuoteDateValue(output_filename_date),
                    SqlValue.Quote(routed_to_job_name),
                    SqlValue.Quote(routed_to_file_path)
                };
                
                var query = "Insert into Routed_Work " +
                    "(Job_Type, Module_Type, Workstation_Name, Operator_Name, File_Name, File_Path, Date_Time, File_Creation_Date_Time, Routed_To_Job_Type, Routed_To_File_Path) " +
                    "values (" + string.Join(", ", added_fields) + ")";
                
                _logger.LogDebug("Command String for failed update (Filename: '" + filename + "'): " + query);
    
                _auditDatabaseProvider.ExecuteNonQuery(query);
                return Result.Ok();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }


        /// <summary>
        /// There is no try/catch here, so provider exceptions reach the caller. Both
        /// NullAuditDatabaseProvider and OdbcAuditDatabase throw UnreachableException for this
        /// call.
        /// </summary>
        public void BackupTo(string backup_directory)
        {
            _auditDatabaseProvider.BackupTo(backup_directory);
        }
        
        /// <summary>
        /// Clears the provider's pool before Initialise and passes Initialise's own Result through.
        /// Exceptions, including UnreachableException from providers that cannot be initialised,
        /// become failed Results.
        /// </summary>
        public Result InitialiseDatabase()
        {
            try
            {
                _auditDatabaseProvider.ClearPool();
                
                return _auditDatabaseProvider.Initialise();
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new ExceptionalError(ex);
            }
        }

        public void UpdateProvider(IAuditDatabaseProvider audit_database_provider)
        {
            // The null check comes first, so a null argument throws before the old provider is
            // touched and leaves it in place.
            ArgumentNullException.ThrowIfNull(audit_database_provider);
            
            // The outgoing provider's pool is cleared before the field is overwritten; after the
            // swap nothing here references it.
            _auditDatabaseProvider.ClearPool();

            _auditDatabaseProvider = audit_database_provider;
        }
    }
}
