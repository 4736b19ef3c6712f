/*
 * Provides the audit database as a SQLite file named PriraTor_Audit.db in the audit directory.
 * Every operation opens its own connection, and the path comes from the directory query on each
 * use. Initialise deletes any existing file and recreates the four audit tables. The other members
 * run SQL, back up the file, and supply SQLite forms of the current date and quoted date values.
 */
using System.Data;
using PriraTor.Core.Settings;
using PriraTor.Data;
using PriraTor.IO;
using FluentResults;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Auditing;

public class SqliteAuditDatabase : IAuditDatabaseProvider
{
    /// <summary>
    /// The tables declare no primary key, so rows are identified by SQLite's implicit ROWID.
    /// </summary>
    public string IdColumnName => "ROWID";

    public bool CanBeInitialised => true;

    public bool DatabaseExists => File.Exists( DatabaseFilePath );

    /// <summary>
    /// The directory query's Execute runs on every access; nothing is cached here.
    /// </summary>
    public string DatabaseFilePath => PathUtil.Combine( _auditDirectoryQuery.Execute(), "PriraTor_Audit.db" );

    private readonly AuditDirectoryQuery _auditDirectoryQuery;
    private readonly ILogger _logger;

    /// <summary>
    /// Set by the first successful Open, so ClearPool does nothing on an instance that never
    /// connected.
    /// </summary>
    private bool _hasOpened = false;
    
    public SqliteAuditDatabase( AuditDirectoryQuery audit_directory_query, ILogger logger )
    {
        _auditDirectoryQuery = audit_directory_query;
        _logger = logger;
    }

    /// <summary>
    /// Under Microsoft.Data.Sqlite's default open mode, opening a missing file creates it; callers
    /// own and dispose the returned connection.
    /// </summary>
    private SqliteConnection Open()
    {
        var conn_str = $"Data Source={DatabaseFilePath}";
        var conn = new SqliteConnection( conn_str );
        
        conn.Open();
        
        _hasOpened = true;

        return conn;
    }

    /// <summary>
    /// Pooled connections can keep the database file open, and clearing the pool releases them; any
    /// error is logged, not thrown.
    /// </summary>
    public void ClearPool()
    {
        if( !_hasOpened )
            return;
        
        try
        {
            // A connection is opened only to identify the pool; ClearPool clears connections
            // sharing its connection string.
            using( var conn = Open() )
            {
                SqliteConnection.ClearPool( conn );
            
                conn.Close();
            }
        }
        catch( Exception ex )
        {
            _logger.LogError( "{ex}", ex );
        }
    }

    public Result Initialise()
    {
        // Any existing audit data is discarded; File.Delete does nothing when the file is absent.
        File.Delete( DatabaseFilePath );

        _logger.LogInformation( "Initialising Audit Tables in DB '{db:l}'", DatabaseFilePath );
        
        // All four tables are created on one connection through the private overload.
        using( var conn = Open() )
        {
            ExecuteNonQuery( CreateCompletedWorkScript(), conn );
            ExecuteNonQuery( CreateCurrentWorkScript(), conn );
            ExecuteNonQuery( CreateDeletedWorkScript(), conn );
            ExecuteNonQuery( CreateRoutedWorkScript(), conn );
        }

        return Result.Ok();
    }

    public void BackupTo( string backup_directory )
    {
        var file_path = DatabaseFilePath;
        // The copy name starts with the local date and time to the second, and overwrite is true,
        // so a second backup in the same second replaces the first.
        var backup_file_path = PathUtil.Combine(backup_directory, $"{DateTime.Now:yyyyMMdd_HHmmss}_PriraTor_Audit.db" );

        File.Copy(file_path, backup_file_path, true);
    }

    public int ExecuteNonQuery( string sql )
    {
        using( var conn = Open() )
        {
            using ( var cmd = new SqliteCommand( sql, conn ) )
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }

    private int ExecuteNonQuery( string sql, SqliteConnection connection )
    {
        using ( var cmd = new SqliteCommand( sql, connection ) )
        {
            return cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// The reader is fully loaded into the DataTable before the reader and connection are disposed,
    /// so the table stays usable after return.
    /// </summary>
    public DataTable ExecuteQuery( string query )
    {
        using( var conn = Open() )
        {
            using( var comm = new SqliteCommand( query, conn ) )
            {
                using( var sdr = comm.ExecuteReader() )
                {
                    var dt = new DataTable();
                    dt.Load(sdr);
                    return dt;
                }
            }
        }
    }

    /// <summary>
    /// Returns SQL text for use inside queries; localtime gives the machine's local time rather
    /// than UTC.
    /// </summary>
    public string DateNowFunction()
    {
        return "DATETIME('now', 'localtime')";
    }

    public string QuoteDateValue( string value )
    {
        // Slashes become dashes, so a value shaped yyyy/MM/dd becomes yyyy-MM-dd, the form
        // SQLite's date functions read; the result is then quoted as a SQL literal.
        return SqlValue.Quote( value.Replace( '/', '-' ) );
    }

    private static string CreateCompletedWorkScript()
    {
        // SQLite does not enforce VARCHAR lengths or DATETIME values; the declared types only set
        // each column's affinity.
        var script = new string[]
                     {
                         "create table Completed_Work (",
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

        // Fragments are joined with single spaces into one CREATE TABLE statement.
        return String.Join( " ", script );
    }

    private static string CreateCurrentWorkScript()
    {
        // Current_Work and Deleted_Work declare identical columns.
        var script = new string[]
                     {
                         "create table Current_Work (",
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

        return String.Join( " ", script );
    }
    
    private static string CreateDeletedWorkScript()
    {
        var script = new string[]
                     {
                         "create table Deleted_Work (",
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

        return String.Join( " ", script );
    }

    private static string CreateRoutedWorkScript()
    {
        // Same columns as Current_Work, plus the job type and file path the work was routed to.
        var script = new string[]
                     {
                         "create table Routed_Work (",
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

        return String.Join( " ", script );
    }
}
