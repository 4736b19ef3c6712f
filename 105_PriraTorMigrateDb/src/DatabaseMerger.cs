/*
 * Merges audit tables from several MS Access or SQLite files into one freshly created SQLite file.
 * Merge deletes any existing output, runs the four create-table scripts on one open connection,
 * then for each input picks a reader by file extension and passes it through the four Migrate
 * methods in a fixed order. Each Migrate method loads a whole source table into a DataTable and
 * turns each row into an INSERT statement whose literals come from SqlQuote, SqlNumber and
 * ToDateTime. All inserts for one table run in one transaction on the shared connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;
namespace PriraTor.MigrateDb
{


    class DatabaseMerger
    {

        /// <summary>
        /// The quoted separators make '-' and ':' literal, so the culture cannot swap them; HH
        /// gives a 24-hour clock, so 3 PM is written as 15.
        /// </summary>
        private readonly static string _DateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss";

        private readonly string[] _inputPaths;
        private readonly string _outputPath;
        private readonly ILogger _logger;


        public DatabaseMerger(IReadOnlyList<string> input_paths, string output_path, ILogger logger)
        {
            // Copies the list, so later changes to the caller's list don't change which files
            // Merge reads.
            _inputPaths = input_paths.ToArray();
            _outputPath = output_path;
            this._logger = logger;
        }


        /// <summary>
        /// Returns false as soon as an input has an extension other than .mdb or .db; inputs before
        /// it are already committed to the output and later ones are never read. Exceptions from
        /// opening a reader or from an insert are not caught here and reach the caller. Returns
        /// true once every input is processed, even if some tables failed to read and were skipped.
        /// </summary>
        public bool Merge()
        {
            // Deleting first makes the create-table scripts run against an empty file rather than
            // one still holding rows from an earlier run.
            if (File.Exists(_outputPath))
                File.Delete(_outputPath);

            using SqliteConnection target_db = new SqliteConnection($"Data Source={_outputPath}");
            target_db.Open();

            // The tables must exist before any input is read, since every later insert targets
            // them on this connection.
            ExecuteNonQuery(SqliteCreateTablesScripts.CreateCompletedWorkScript(), target_db);
            ExecuteNonQuery(SqliteCreateTablesScripts.CreateCurrentWorkScript(), target_db);
            ExecuteNonQuery(SqliteCreateTablesScripts.CreateDeletedWorkScript(), target_db);
            ExecuteNonQuery(SqliteCreateTablesScripts.CreateRoutedWorkScript(), target_db);

            foreach (var inputPath in _inputPaths)
            {
                // Lower-casing makes the match case-insensitive, so 'AUDIT.MDB' is handled as
                // Access.
                var ext = Path.GetExtension(inputPath).ToLower();
                IAuditDatabaseReader reader;
                if (ext == ".mdb")
                {
                    reader = new MsAccessAuditDatabaseReader(inputPath, _logger);
                }
                else if (ext == ".db")
                {
                    reader = new SqliteAuditDatabaseReader(inputPath, _logger);
                }
                else
                {
                    _logger.LogWarning("Unsupported file '{path}'", inputPath);
                    return false;
                }

                _logger.LogInformation("Attempting to migrate Audit tables from the {database_type} database '{path}'", reader.DatabaseType, inputPath);

                // Each table is read and committed separately, so a read failure in one table
                // skips only that table while the others from the same file are still copied.
                MigrateCompletedWork(reader, target_db);
                MigrateCurrentWork(reader, target_db);
                MigrateDeletedWork(reader, target_db);
                MigrateRoutedWork(reader, target_db);
            }

            // The count is the number of inputs given, not the number of tables or rows actually
            // copied.
            _logger.LogInformation("Successfully migrated Audit tables from {count} databases to '{path}'", _inputPaths.Length, _outputPath);
            return true;
        }


        /// <summary>
        /// A read failure is logged and the table is skipped. An insert failure leaves Commit
        /// unreached, so disposing the transaction rolls back every row of this table from this
        /// input, and the exception propagates to Merge.
        /// </summary>
        private void MigrateCompletedWork(IAuditDatabaseReader reader, SqliteConnection target_db)
        {
            var tableName = "Completed Work";
            DataTable sourceData;
            try
            {
                sourceData = reader.QueryCompletedWork();
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Failed to read {table} - {error}", tableName, ex.Message);
                return;
            }
            _logger.LogInformation("Copying {count} rows from table '{table}'", sourceData.Rows.Count, tableName);

            // One transaction per table keeps each insert from committing on its own and makes the
            // table's rows land together or not at all.
            SqliteTransaction transaction = target_db.BeginTransaction();
            try
            {
                foreach (DataRow row in sourceData.Rows)
                {
                    // The values are listed in the same order as the column list in the INSERT
                    // below, so adding a column means adding it at the same position in both. Text
                    // fields go through ToString, so a DBNull becomes an empty string stored as ''
                    // rather than NULL, while the three numeric fields go through SqlNumber and
                    // keep NULL.
                    string[] list = [
                        SqlQuote(ToDateTime(row["Date_Time"])),
                        SqlQuote(row["Job_Type"].ToString()!),
                        SqlQuote(row["Module_Type"].ToString()!),
                        SqlQuote(row["Other_Destination"].ToString()!),
                        SqlQuote(row["Input_Filename"].ToString()!),
                        SqlQuote(row["Input_Directory"].ToString()!),
                        SqlQuote(row["Output_Filename"].ToString()!),
                        SqlQuote(row["Output_Directory"].ToString()!),
                        SqlQuote(row["Output_Email_Address"].ToString()!),
                        SqlQuote(row["Output_FTPServer_Address"].ToString()!),
                        SqlQuote(row["Output_File_Format"].ToString()!),
                        SqlNumber(row["Output_File_Size"]),
                        SqlNumber(row["Number_Of_Pages"]),
                        SqlNumber(row["Elapsed_Time"]),
                        SqlQuote(row["Routing_Rulename"].ToString()!),
                        SqlQuote(row["Processed_By"].ToString()!),
                        SqlQuote(row["KFI_Index_File"].ToString()!),
                        SqlQuote(row["KFI_Index_File2"].ToString()!),
                        SqlQuote(row["Key_Strokes"].ToString()!),
                        SqlQuote(row["Workstation_Name"].ToString()!),
                        SqlQuote(row["Operator_Name"].ToString()!),
                        SqlQuote(row["Zone_Errors"].ToString()!),
                        SqlQuote(row["Scanner_Settings"].ToString()!),
                        SqlQuote(row["Enhancement_Settings"].ToString()!),
                        SqlQuote(ToDateTime(row["File_Creation_Date_Time"])),
                        ];
                    var sql = $"Insert into Completed_Work (Date_Time, Job_Type, Module_Type, Other_Destination, Input_Filename, Input_Directory, Output_Filename, Output_Directory, Output_Email_Address, Output_FTPServer_Address, Output_File_Format, Output_File_Size, Number_Of_Pages, Elapsed_Time, Routing_Rulename, Processed_By, KFI_Index_File, KFI_Index_File2, Key_Strokes, Workstation_Name, Operator_Name, Zone_Errors, Scanner_Settings, Enhancement_Settings, File_Creation_Date_Time) values ({string.Join(", ", list)})";
                    ExecuteNonQuery(sql, target_db, transaction);
                }

                transaction.Commit();
            }
            finally
            {
                transaction?.Dispose();
            }
        }


        /// <summary>
        /// Follows the same read, skip-on-read-failure and single-transaction pattern as
        /// MigrateCompletedWork, with eight columns. The two dates pass through ToDateTime and
        /// everything else is quoted text.
        /// </summary>
        public void MigrateCurrentWork(IAuditDatabaseReader reader, SqliteConnection target_db)
        {
            var tableName = "Current Work";
            DataTable sourceData;
            try
            {
                sourceData = reader.QueryCurrentWork();
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Failed to read {table} - {error}", tableName, ex.Message);
                return;
            }
            _logger.LogInformation("Copying {count} rows from table '{table}'", sourceData.Rows.Count, tableName);

            SqliteTransaction transaction = target_db.BeginTransaction();
            try
            {
                foreach (DataRow row in sourceData.Rows)
                {
                    string[] list = [
                        SqlQuote(row["Job_Type"].ToString()!),
                        SqlQuote(row["Module_Type"].ToString()!),
                        SqlQuote(row["Workstation_Name"].ToString()!),
                        SqlQuote(row["Operator_Name"].ToString()!),
                        SqlQuote(row["File_Name"].ToString()!),
                        SqlQuote(row["File_Path"].ToString()!),
                        SqlQuote(ToDateTime(row["Date_Time"])),
                        SqlQuote(ToDateTime(row["File_Creation_Date_Time"])),
                        ];
                    var sql = $"Insert into Current_Work (Job_Type, Module_Type, Workstation_Name, Operator_Name, File_Name, File_Path, Date_Time, File_Creation_Date_Time) values ({string.Join(", ", list)})";
                    ExecuteNonQuery(sql, target_db, transaction);
                }

                transaction.Commit();
            }
            finally
            {
                transaction?.Dispose();
            }
        }


        /// <summary>
        /// Identical to MigrateCurrentWork apart from the source query and the target table
        /// Deleted_Work.
        /// </summary>
        public void MigrateDeletedWork(IAuditDatabaseReader reader, SqliteConnection target_db)
        {
            var tableName = "Deleted Work";
            DataTable sourceData;
            try
            {
                sourceData = reader.QueryDeletedWork();
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Failed to read {table} - {error}", tableName, ex.Message);
                return;
            }
            _logger.LogInformation("Copying {count} rows from table '{table}'", sourceData.Rows.Count, tableName);

            SqliteTransaction transaction = target_db.BeginTransaction();
            try
            {
                foreach (DataRow row in sourceData.Rows)
                {
                    string[] list = [
                        SqlQuote(row["Job_Type"].ToString()!),
                        SqlQuote(row["Module_Type"].ToString()!),
                        SqlQuote(row["Workstation_Name"].ToString()!),
                        SqlQuote(row["Operator_Name"].ToString()!),
                        SqlQuote(row["File_Name"].ToString()!),
                        SqlQuote(row["File_Path"].ToString()!),
                        SqlQuote(ToDateTime(row["Date_Time"])),
                        SqlQuote(ToDateTime(row["File_Creation_Date_Time"])),
                        ];
                    var sql = $"Insert into Deleted_Work (Job_Type, Module_Type, Workstation_Name, Operator_Name, File_Name, File_Path, Date_Time, File_Creation_Date_Time) values ({string.Join(", ", list)})";
                    ExecuteNonQuery(sql, target_db, transaction);
                }

                transaction.Commit();
            }
            finally
            {
                transaction?.Dispose();
            }
        }


        /// <summary>
        /// Like MigrateCurrentWork, plus the two Routed_To columns appended after the dates,
        /// matching their position in the INSERT column list.
        /// </summary>
        public void MigrateRoutedWork(IAuditDatabaseReader reader, SqliteConnection target_db)
        {
            var tableName = "Routed Work";
            DataTable sourceData;
            try
            {
                sourceData = reader.QueryRoutedWork();
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Failed to read {table} - {error}", tableName, ex.Message);
                return;
            }
            _logger.LogInformation("Copying {count} rows from table '{table}'", sourceData.Rows.Count, tableName);

            SqliteTransaction transaction = target_db.BeginTransaction();
            try
            {
                foreach (DataRow row in sourceData.Rows)
                {
                    string[] list = [
                        SqlQuote(row["Job_Type"].ToString()!),
                        SqlQuote(row["Module_Type"].ToString()!),
                        SqlQuote(row["Workstation_Name"].ToString()!),
                        SqlQuote(row["Operator_Name"].ToString()!),
                        SqlQuote(row["File_Name"].ToString()!),
                        SqlQuote(row["File_Path"].ToString()!),
                        SqlQuote(ToDateTime(row["Date_Time"])),
                        SqlQuote(ToDateTime(row["File_Creation_Date_Time"])),
                        SqlQuote(row["Routed_To_Job_Type"].ToString()!),
                        SqlQuote(row["Routed_To_File_Path"].ToString()!),
                        ];
                    var sql = $"Insert into Routed_Work (Job_Type, Module_Type, Workstation_Name, Operator_Name, File_Name, File_Path, Date_Time, File_Creation_Date_Time, Routed_To_Job_Type, Routed_To_File_Path) values ({string.Join(", ", list)})";
                    ExecuteNonQuery(sql, target_db, transaction);
                }

                transaction.Commit();
            }
            finally
            {
                transaction?.Dispose();
            }
        }


        /// <summary>
        /// Used for the schema statements, which run before any transaction is open.
        /// </summary>
        private int ExecuteNonQuery(string sql, SqliteConnection connection)
        {
            using SqliteCommand command = new SqliteCommand(sql, connection);
            return command.ExecuteNonQuery();
        }


        /// <summary>
        /// While a transaction is pending on the connection, Microsoft.Data.Sqlite requires each
        /// command to carry it, which is why the inserts pass it explicitly.
        /// </summary>
        private int ExecuteNonQuery(string sql, SqliteConnection connection, SqliteTransaction transaction)
        {
            using SqliteCommand command = new SqliteCommand(sql, connection, transaction);
            return command.ExecuteNonQuery();
        }


        /// <summary>
        /// Doubles each single quote and wraps the result in quotes, so it's becomes 'it''s'. A
        /// null value yields '' because concatenating null adds nothing.
        /// </summary>
        public static string SqlQuote(string value) => "'" + value?.Replace("'", "''") + "'";


        /// <summary>
        /// Emits NULL for null or DBNull and a bare literal for numeric types. Any other value is
        /// quoted text, so the string "12" becomes '12'.
        /// </summary>
        private static string SqlNumber(object o)
        {
            if (o == null || o is DBNull)
                return "NULL";

            var code = Convert.GetTypeCode(o);
            // The TypeCode values from SByte to Decimal cover the integral and floating-point
            // types. The invariant culture writes 1.5 as 1.5 even where the current culture uses a
            // comma, which would otherwise split the value in the VALUES list.
            if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
                return Convert.ToString(o, CultureInfo.InvariantCulture);

            return SqlQuote(o.ToString());
        }


        /// <summary>
        /// DateTime values use _DateTimeFormat. Any other value falls back to ToString, so a DBNull
        /// gives an empty string, which the callers store as ''.
        /// </summary>
        private string ToDateTime(object o)
        {
            if (o is DateTime dt)
                return dt.ToString(_DateTimeFormat);

            return o.ToString();
        }
    }
}
