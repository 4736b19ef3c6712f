/*
 * Chooses the audit database provider from the application configuration. ODBC settings win
 * outright; otherwise Access is used when configured or when its file already exists, and SQLite
 * is the default. In a 64-bit process an Access database is first probed, and if opening it fails,
 * the Access file plus any existing SQLite file is migrated into the SQLite database, which is
 * then returned.
 */
using FluentResults;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Settings;
using PriraTor.Data;
using PriraTor.Data.Windows.Odbc;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Auditing;

public static class SelectAuditDatabase
{
    public static IAuditDatabaseProvider ProviderFrom( AppContext app_context, ILogger logger )
    {
        var config = app_context.AppConfig;

        if( config.AuditDatabaseType == AuditDatabaseType.ODBC )
            return new OdbcAuditDatabase(
                new OdbcConnectionParametersQuery( app_context ), new OdbcConnectionFactory( logger ), logger );

        var audit_dir_query = new AuditDirectoryQuery( app_context );
        
        var access_db = new AccessAuditDatabase( audit_dir_query, logger );
        
        // An existing Access file keeps Access in use even when the configured type is not ACCESS.
        if( config.AuditDatabaseType == AuditDatabaseType.ACCESS || access_db.DatabaseExists )
        {
            // exception when connecting to Access DB in x64
            if( System.Environment.Is64BitProcess )
            {
                try
                {
                    // The query only proves a connection opens; exception types other than the two
                    // caught here reach the caller.
                    access_db.ExecuteNonQuery( "select 1" );
                }
                catch( Exception ex ) when ( ex is System.Data.OleDb.OleDbException
                                             || ex is InvalidOperationException )
                {
                    // convert to Sqlite
                    logger.LogWarning( "Opening MS Access Audit DB failed with error '{message}'. " +
                        "Converting the database to Sqlite to allow future access", ex.Message );
                    
                    var sqlite_db = new SqliteAuditDatabase( audit_dir_query, logger );

                    // The Access file is listed first and the SQLite file, if present, second;
                    // both go to the migrator with the SQLite target path and a Backups folder
                    // under the common data folder.
                    List<string> files_to_migrate = [ access_db.DatabaseFilePath ];

                    if( sqlite_db.DatabaseExists )
                        files_to_migrate.Add( sqlite_db.DatabaseFilePath );
                    
                    var backup_path = PathUtil.Combine( app_context.CommonDataFolder, "Backups" );

                    var migrator = new AuditDatabaseMigrator( files_to_migrate,
                        sqlite_db.DatabaseFilePath, 
                        backup_path,
                        logger );
                    
                    var migrate_result = migrator.Migrate();

                    // A failed migration throws with the first error's message rather than falling
                    // back to Access.
                    if( migrate_result.IsFailed )
                        throw new Exception( migrate_result.Errors.First().Message );
                    
                    return sqlite_db;
                }
            }
            
            return access_db;
        }

        return new SqliteAuditDatabase( audit_dir_query, logger );
    }

    /// <summary>
    /// Wraps whichever provider ProviderFrom picks, so creating a reader can trigger the same probe
    /// and migration.
    /// </summary>
    public static AuditDatabaseReader ReaderFrom( AppContext app_context, ILogger logger )
    {
        return new AuditDatabaseReader( ProviderFrom( app_context, logger ), logger );
    }
}
