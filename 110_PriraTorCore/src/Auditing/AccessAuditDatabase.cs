/*
 * Keeps the audit log in an Access .mdb file in the audit directory and serves it through
 * IAuditDatabaseProvider for queries, commands, backups and initialisation. Every public query or
 * command opens its own OLE DB connection and disposes it before returning, so no connection is
 * held between calls. Initialise replaces any existing file with a copy of the template, then
 * creates the four work tables over one connection. Opening a connection records that the OLE DB
 * pool has been used, and ClearPool checks that before releasing the pool.
 */
using System.Data;
using System.Data.OleDb;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Data.Windows.OleDb;
using PriraTor.IO;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing;

public class AccessAuditDatabase : IAuditDatabaseProvider
{
    private readonly AuditDirectoryQuery _auditDirectoryQuery;

    private readonly ILogger _logger;

    /// <summary>
    /// Set only by Open and read only by ClearPool, so the pool is released only if this instance
    /// has opened at least one connection.
    /// </summary>
    private bool _hasOpened;

    public AccessAuditDatabase(AuditDirectoryQuery audit_directory_query, ILogger logger)
    {
        _auditDirectoryQuery = audit_directory_query;
        _logger = logger;
    }

    public string IdColumnName => "ID";
    public bool CanBeInitialised => true;

    public bool DatabaseExists => File.Exists(DatabaseFilePath);

    /// <summary>
    /// Recomputed on every access by running the directory query, so a change to the audit
    /// directory is picked up without rebuilding this object.
    /// </summary>
    public string DatabaseFilePath => PathUtil.Combine(_auditDirectoryQuery.Execute(), "PriraTor_Audit.mdb");

    private OleDbConnection Open()
    {
        var connection = new AccessDbConnectionFactory(_logger).Open(DatabaseFilePath);
        // A null from the factory becomes an exception, so callers never receive a null connection
        // and _hasOpened stays false.
        if (connection == null) throw new Exception("Unable to open connection to the audit database");
        _hasOpened = true;
        return connection;
    }

    public DataTable ExecuteQuery(string query)
    {
        using (var connection = Open())
        {
            using (var sql_command = new OleDbCommand(query, connection))
            {
                using (var sql_reader = sql_command.ExecuteReader())
                {
                    var table = new DataTable();
                    // Load reads every row before the reader and the connection are disposed, so
                    // the returned table is disconnected and stays usable after this method
                    // returns.
                    table.Load(sql_reader);
                    return table;
                }
            }
        }
    }

    /// <summary>
    /// Runs on a connection the caller owns and does not dispose it; Initialise uses this to run
    /// all of its table scripts over one connection.
    /// </summary>
    private int ExecuteNonQuery(string sql, OleDbConnection connection)
    {
        using (var command = new OleDbCommand(sql, connection))
        {
            return command.ExecuteNonQuery();
        }
    }

    public void ClearPool()
    {
        if (!_hasOpened) return;
        try
        {
            // Failures are logged and swallowed, so ClearPool never throws, including when
            // AuditDatabaseReader.Dispose calls it.
            OleDbConnection.ReleaseObjectPool();
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    public string DateNowFunction()
    {
        return "NOW()";
    }

    public string QuoteDateValue(string value)
    {
        // Jet SQL wraps date literals in '#', so a value formatted as yyyy/MM/dd becomes
        // #yyyy/MM/dd#; the reader builds its date-range bounds this way.
        return "#" + value + "#";
    }

    public int ExecuteNonQuery(string sql_statement)
    {
        using (var connection = Open())
        {
            using (var command = new OleDbCommand(sql_statement, connection))
            {
                return command.ExecuteNonQuery();
            }
        }
    }

    public void BackupTo(string backup_directory)
    {
        var source_filepath = DatabaseFilePath;
        // The timestamp has one-second resolution and overwrite is on, so two backups to the same
        // directory within one second leave only the later copy.
        var dest_filepath = PathUtil.Combine(backup_directory, $"{DateTime.Now:yyyyMMdd_HHmmss}_PriraTor_Audit.mdb");
        File.Copy(source_filepath, dest_filepath, true);
    }

    public Result Initialise()
    {
        var audit_database_path = DatabaseFilePath;

        // File.Delete does nothing when the file is missing; it and File.Copy sit outside the try,
        // so their I/O errors propagate as exceptions rather than a failed Result.
        File.Delete(audit_database_path);
        File.Copy(ApplicationInstance.ApplicationFolders.AuditTemplatePath, audit_database_path, true);

        if (File.Exists(audit_database_path))
        {
            try
            {
                // The four CREATE TABLE statements run in order on this single connection; the
                // first one that throws stops the rest and goes to the catch.
                using (var connection = Open())
                {
                    var script = CreateCompletedWorkScript();
                    ExecuteNonQuery(script, connection);
                    script = CreateCurrentWorkScript();
                    ExecuteNonQuery(script, connection);
                    script = CreateDeletedWorkScript();
                    ExecuteNonQuery(script, connection);
                    script = CreateRoutedWorkScript();
                    ExecuteNonQuery(script, connection);
                    return Result.Ok();
                }
            }
            catch (Exception ex)
            {
                // In a 64-bit process the partly initialised file is deleted, so DatabaseExists
                // then reports false; in a 32-bit process the file is left in place.
                if (System.Environment.Is64BitProcess)
                {
                    new InformationLoggedSafeFileDeleter(_logger).Delete(audit_database_path);

                    return Result.Fail(new Error($"Unable to initialise audit database '{audit_database_path}' - {ex.Message}\n\nNote: The database type will automatically upgrade to an alternate provider as Microsoft no longer supports opening legacy Access files on 64-bit Windows Operating Systems", new ExceptionalError(ex)));
                }
                return Result.Fail(new Error($"Unable to initialise audit database '{audit_database_path}' - {ex.Message}",
                    new ExceptionalError(ex)));
            }
        }

        // Reached only when the copy returned without error but the target file still does not
        // exist.
        return Result.Fail($"Unable to copy '{ApplicationInstance.ApplicationFolders.AuditTemplatePath}' to '{audit_database_path}'");
    }

    private static string CreateCompletedWorkScript()
    {
        // The lines are joined with single spaces into one CREATE TABLE statement; COUNTER makes
        // ID an auto-incrementing primary key, the name IdColumnName reports.
        var script_lines = new[]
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

        return string.Join(" ", script_lines);
    }

    private static string CreateCurrentWorkScript()
    {
        // Current_Work, Deleted_Work and Routed_Work share these columns; Routed_Work adds two
        // routed-to columns.
        var script_lines = new[]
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
        };

        return string.Join(" ", script_lines);
    }

    private static string CreateDeletedWorkScript()
    {
        var script_lines = new[]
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
        };

        return string.Join(" ", script_lines);
    }

    private static string CreateRoutedWorkScript()
    {
        var script_lines = new[]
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
        };

        return string.Join(" ", script_lines);
    }
}
