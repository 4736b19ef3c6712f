/*
 * Opens connections to an audit database and makes sure its four work-tracking tables exist before
 * handing the connection back. The database is either an Access .mdb file in the audit directory
 * or an ODBC data source described by the application configuration. The two public connect
 * methods resolve the file path and ODBC settings from the app context and pass them to private
 * overloads. One overload throws on failure, the other returns null with an error message. Table
 * checks run on each successful open while TablesHaveBeenInitialised is false.
 * InitialiseMissingDatabase separately seeds a missing local file from a template copy.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Core.Settings;
using PriraTor.Data;
using PriraTor.Data.Windows;
using PriraTor.Data.Windows.Odbc;
using PriraTor.Data.Windows.OleDb;
using PriraTor.IO;
using System;
using System.Data.Common;
using System.IO;

namespace PriraTor.Core.Auditing
{
    public class AuditDatabase
    {
        /// <summary>
        /// Passed to both connection factories and to the table helpers, so their messages go to
        /// the same logger.
        /// </summary>
        private readonly ILogger _logger;

        public AuditDatabase(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// While false, every successful connect first checks for the audit tables and creates any
        /// that are missing; only code inside this class can change it.
        /// </summary>
        public bool TablesHaveBeenInitialised { get; private set; }

        /// <summary>
        /// The file name is fixed, so a given audit directory resolves to exactly one audit
        /// database path.
        /// </summary>
        public static string LocalFilePath(string audit_directory)
        {
            return PathUtil.Combine(audit_directory, "PriraTor_Audit.mdb");
        }

        /// <summary>
        /// Null DSN, user or password settings become empty strings, so the parameters never carry
        /// null; the password is converted to string explicitly and the timeout is a fixed 100.
        /// </summary>
        private OdbcConnectionParameters GetOdbcConnectionParametersFromApplicationConfiguration(PriraTor.Configuration.Models.ApplicationConfiguration app_config)
        {
            var odbc_connection_params = new OdbcConnectionParameters()
            {
                DataSource = app_config.AuditOdbcDsn ?? string.Empty,
                UserId = app_config.AuditOdbcUser ?? string.Empty,
                Password = app_config.AuditOdbcPassword != null ? (string)app_config.AuditOdbcPassword : string.Empty,
                Timeout = 100,
            };
            return odbc_connection_params;
        }

        /// <summary>
        /// Reports failure as a null return with the reason in last_error_message instead of
        /// throwing; the audit directory is re-resolved through AuditDirectoryQuery on every call,
        /// and the ODBC parameters are built even when the local file is used.
        /// </summary>
        public DbConnection ConnectNoThrow(Common.AppContext app_context, out string last_error_message)
        {
            var odbc_connection_params = GetOdbcConnectionParametersFromApplicationConfiguration(app_context.AppConfig);
            return ConnectNoThrow(LocalFilePath(new AuditDirectoryQuery(app_context).Execute()), app_context.AppConfig.AuditUseOdbc, odbc_connection_params, out last_error_message);
        }

        /// <summary>
        /// Throwing counterpart of ConnectNoThrow; it can still return null when a required table
        /// cannot be created.
        /// </summary>
        public DbConnection Connect(Common.AppContext app_context)
        {
            var odbc_connection_params = GetOdbcConnectionParametersFromApplicationConfiguration(app_context.AppConfig);
            return Connect(LocalFilePath(new AuditDirectoryQuery(app_context).Execute()), app_context.AppConfig.AuditUseOdbc, odbc_connection_params);
        }

        private DbConnection ConnectNoThrow(string database_path, bool use_odbc, OdbcConnectionParameters connection_parameters, out string last_error_message)
        {
            DbConnection connection = null;
            try
            {
                if (use_odbc)
                {
                    connection = new OdbcConnectionFactory(_logger).OpenNoThrow(connection_parameters, out last_error_message);
                }
                else
                {
                    // The Access factory's no-throw open gives no message, so on this branch a
                    // null connection comes back with a null error message.
                    last_error_message = null;
                    connection = new AccessDbConnectionFactory(_logger).OpenNoThrow(database_path);
                }

                if (connection != null)
                {
                    // The check is skipped once TablesHaveBeenInitialised is true; if any table
                    // cannot be created, the already open connection is disposed here so the
                    // caller never receives it and nothing leaks.
                    if (!TablesHaveBeenInitialised && !CreateMissingTables(connection, _logger))
                    {
                        connection.Dispose();
                        return null;
                    }
                }

                return connection;
            }
            catch (Exception e)
            {
                // The exception text becomes the caller's error message; a connection opened
                // before the failure is disposed so it is not left open.
                last_error_message = e.Message;
                _logger.LogError(e, e.ToString());
                connection?.Dispose();
                return null;
            }
        }

        private DbConnection Connect(string database_path, bool use_odbc, OdbcConnectionParameters connection_parameters)
        {
            DbConnection connection = null;
            try
            {
                if (use_odbc)
                {
                    connection = new OdbcConnectionFactory(_logger).Open(connection_parameters);
                }
                else
                {
                    connection = new AccessDbConnectionFactory(_logger).Open(database_path);
                }

                if (connection != null)
                {
                    if (!TablesHaveBeenInitialised && !CreateMissingTables(connection, _logger))
                    {
                        connection.Dispose();
                        return null;
                    }
                }

                return connection;
            }
            catch
            {
                // Disposes a half-set-up connection and rethrows the original exception unchanged.
                connection?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Returns true without touching the file system when the file already exists or ODBC is in
        /// use. Otherwise it copies the template into place and returns true. It returns false when
        /// the template is absent or the copy throws, and the exception is logged, not rethrown.
        /// </summary>
        public static bool InitialiseMissingDatabase(string database_path, string template_path, bool use_odbc, ILogger logger)
        {
            try
            {
                if (File.Exists(database_path) || use_odbc)
                {
                    return true;
                }

                if (File.Exists(template_path))
                {
                    logger.LogInformation("Initialising Audit Database");
                    // overwrite: true lets the copy replace a file that appeared after the
                    // existence check above.
                    File.Copy(template_path, database_path, overwrite: true);
                    return true;
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Opens and immediately disposes a connection only for its table-creation side effect;
        /// true means Connect returned a connection, and exceptions from Connect propagate to the
        /// caller.
        /// </summary>
        public static bool CreateMissingTables(Common.AppContext app_context)
        {
            using (var audit_database = app_context.AuditDatabase.Connect(app_context))
            {
                return audit_database != null;
            }
        }

        /// <summary>
        /// The &amp;&amp; chain stops at the first table that fails, so later tables are not
        /// attempted; tables are checked in the order Completed, Current, Deleted, Routed.
        /// </summary>
        private static bool CreateMissingTables(DbConnection audit_database, ILogger logger)
        {
            return
                CreateMissingAuditTable(audit_database, "Completed_Work", CreateCompletedWorkScript(), logger) &&
                CreateMissingAuditTable(audit_database, "Current_Work", CreateCurrentWorkScript(), logger) &&
                CreateMissingAuditTable(audit_database, "Deleted_Work", CreateDeletedWorkScript(), logger) &&
                CreateMissingAuditTable(audit_database, "Routed_Work", CreateRoutedWorkScript(), logger);
        }

        /// <summary>
        /// Returns true when the table already exists or its creation script succeeds, and false
        /// only when creation was attempted and did not succeed.
        /// </summary>
        private static bool CreateMissingAuditTable(DbConnection audit_database, string table_name, string creation_script, ILogger logger)
        {
            if (!new SqlTable(logger).Exists(audit_database, table_name, true))
            {
                logger.LogInformation($"Creating {table_name} table");
                if (new SqlQuery(logger).ExecuteNonQueryNoThrow(audit_database, creation_script).Succeeded)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Access DDL: COUNTER gives an auto-numbered ID under a primary key constraint named
        /// PrimaryKey; the pieces are joined with single spaces into one statement.
        /// </summary>
        private static string CreateCompletedWorkScript()
        {
            var script_components = new[]
            {
                "create table Completed_Work (",
                "ID COUNTER CONSTRAINT PrimaryKey PRIMARY KEY,",
                "Date_Time DATETIME NULL,",
                "Module_Type VARCHAR(10) NULL,",
                "Job_Type VARCHAR(255) NULL,",
                "Other_Destination VARCHAR(80) NULL,",
                "Input_Filename VARCHAR(255) NULL,",
                "Input_Directory VARCHAR(255) NULL,",
                "Output_Filename VARCHAR(255) NULL,",
                "Output_Directory VARCHAR(255) NULL,",
                "Output_Email_Address VARCHAR(255) NULL,",
                "Output_FtpServer_Address VARCHAR(255) NULL,",
                "Output_File_Format VARCHAR(5) NULL,",
                "Output_File_Size INTEGER NULL,",
                "Number_Of_Pages INTEGER NULL,",
                "Elapsed_Time INTEGER NULL,",
                "Routing_Rulename VARCHAR(255) NULL,",
                "Processed_By VARCHAR(80) NULL,",
                "KFI_Index_File VARCHAR(255) NULL,",
                "KFI_Index_File2 VARCHAR(255) NULL,",
                "Key_Strokes INTEGER NULL,",
                "Workstation_Name VARCHAR(80) NULL,",
                "Operator_Name VARCHAR(80),",
                "Zone_Errors INTEGER NULL,",
                "Scanner_Settings VARCHAR(255) NULL,",
                "Enhancement_Settings VARCHAR(255) NULL,",
                "File_Creation_Date_Time DATETIME NULL",
                ")"
            };
            return string.Join(" ", script_components);
        }

        /// <summary>
        /// Current_Work and Deleted_Work share the same column set.
        /// </summary>
        private static string CreateCurrentWorkScript()
        {
            return string.Join(" ",
                new[]
                {
                    "create table Current_Work (",
                    "ID COUNTER CONSTRAINT PrimaryKey PRIMARY KEY,",
                    "Job_Type varchar(255),",
                    "Module_Type varchar(10),",
                    "Workstation_Name varchar(80),",
                    "Operator_Name varchar(80),",
                    "File_Name varchar(255),",
                    "File_Path varchar(255),",
                    "Date_Time DATETIME,",
                    "File_Creation_Date_Time DATETIME",
                    ")"
                });
        }

        private static string CreateDeletedWorkScript()
        {
            return string.Join(" ",
                new[]
                {
                    "create table Deleted_Work (",
                    "ID COUNTER CONSTRAINT PrimaryKey PRIMARY KEY,",
                    "Job_Type varchar(255),",
                    "Module_Type varchar(10),",
                    "Workstation_Name varchar(80),",
                    "Operator_Name varchar(80),",
                    "File_Name varchar(255),",
                    "File_Path varchar(255),",
                    "Date_Time DATETIME,",
                    "File_Creation_Date_Time DATETIME",
                    ")"
                });
        }

        /// <summary>
        /// Same columns as Current_Work plus the job type and file path the work was routed to.
        /// </summary>
        private static string CreateRoutedWorkScript()
        {
            return string.Join(" ",
                new[]
                {
                    "create table Routed_Work (",
                    "ID COUNTER CONSTRAINT PrimaryKey PRIMARY KEY,",
                    "Job_Type varchar(255),",
                    "Module_Type varchar(10),",
                    "Workstation_Name varchar(80),",
                    "Operator_Name varchar(80),",
                    "File_Name varchar(255),",
                    "File_Path varchar(255),",
                    "Date_Time DATETIME,",
                    "File_Creation_Date_Time DATETIME,",
                    "Routed_To_Job_Type varchar(255),",
                    "Routed_To_File_Path varchar(255)",
                    ")"
                });
        }
    }
}
