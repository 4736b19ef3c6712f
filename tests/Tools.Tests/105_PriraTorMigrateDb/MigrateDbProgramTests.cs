/*
 * Tests the migration tool's command line by loading its assembly and calling Program.Main through
 * reflection, then checking the exit code and the output database. MakeAuditDb builds SQLite audit
 * databases in a per-test temporary directory. Each has four tables, one Routed_Work row, and one
 * Completed_Work row per given name. Count runs a scalar query on a result. Exit code 0 means
 * success and -1 means rejected input, and rejected commands must leave no out.db behind.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace Tools.Tests.MigrateDb
{
    /// <summary>
    /// Runs the migration tool through its own Main (the class is internal, so it is reached by
    /// name) on audit databases made in a temp folder.
    /// </summary>
    public class MigrateDbProgramTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own directory.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("migratedb").FullName;

        public void Dispose()
        {
            // Pooled connections can keep database files open, and an open file can stop
            // Directory.Delete.
            SqliteConnection.ClearAllPools();
            Directory.Delete(_dir, true);
        }

        private static int RunMain(params string[] args)
        {
            // Passing true makes a missing type throw at once instead of returning null.
            var program = Assembly.Load("PriraTor.MigrateDb").GetType("PriraTor.MigrateDb.Program", true)!;
            var main = program.GetMethod("Main", BindingFlags.Public | BindingFlags.Static)!;
            // The arguments are wrapped in an object array because Main takes a single string[]
            // parameter; passing the array alone would spread its strings as separate arguments.
            // The result is cast to int because Main returns the exit code.
            return (int)main.Invoke(null, new object[] { args })!;
        }

        /// <summary>Makes an audit database with the four tables and the given Completed_Work rows.</summary>
        private string MakeAuditDb(string name, params string[] inputFileNames)
        {
            var path = Path.Combine(_dir, name);
            using var db = new SqliteConnection($"Data Source={path}");
            db.Open();
            using (var create = db.CreateCommand())
            {
                // Routed_Work always gets exactly one row, so merging two databases should give
                // two rows.
                create.CommandText = @"
create table Completed_Work (Date_Time DATETIME, Module_Type TEXT, Job_Type TEXT, Other_Destination TEXT, Input_Filename TEXT, Input_Directory TEXT, Output_Filename TEXT, Output_Directory TEXT, Output_Email_Address TEXT, Output_FTPServer_Address TEXT, Output_File_Format TEXT, Output_File_Size INTEGER, Number_Of_Pages INTEGER, Elapsed_Time INTEGER, Routing_Rulename TEXT, Processed_By TEXT, KFI_Index_File TEXT, KFI_Index_File2 TEXT, Key_Strokes INTEGER, Workstation_Name TEXT, Operator_Name TEXT, Zone_Errors INTEGER, Scanner_Settings TEXT, Enhancement_Settings TEXT, File_Creation_Date_Time DATETIME);
create table Current_Work (Job_Type TEXT, Module_Type TEXT, Workstation_Name TEXT, Operator_Name TEXT, File_Name TEXT, File_Path TEXT, Date_Time DATETIME, File_Creation_Date_Time DATETIME);
create table Deleted_Work (Job_Type TEXT, Module_Type TEXT, Workstation_Name TEXT, Operator_Name TEXT, File_Name TEXT, File_Path TEXT, Date_Time DATETIME, File_Creation_Date_Time DATETIME);
create table Routed_Work (Job_Type TEXT, Module_Type TEXT, Workstation_Name TEXT, Operator_Name TEXT, File_Name TEXT, File_Path TEXT, Date_Time DATETIME, File_Creation_Date_Time DATETIME, Routed_To_Job_Type TEXT, Routed_To_File_Path TEXT);
insert into Routed_Work (Job_Type, File_Name, Routed_To_Job_Type) values ('Scan', 'routed.tif', 'Archive');";
                create.ExecuteNonQuery();
            }

            foreach (var inputFileName in inputFileNames)
            {
                using var insert = db.CreateCommand();
                // The values are fixed so the merge tests can look for them. The operator name
                // contains an apostrophe, which checks that quoting survives the copy.
                insert.CommandText = "insert into Completed_Work (Date_Time, Job_Type, Input_Filename, Output_File_Size, Operator_Name) values ('2023-04-05 14:07:09', 'Scan', $name, 1234, $op)";
                insert.Parameters.AddWithValue("$name", inputFileName);
                insert.Parameters.AddWithValue("$op", "O'Brien");
                insert.ExecuteNonQuery();
            }

            return path;
        }

        private static long Count(string dbPath, string sql)
        {
            using var db = new SqliteConnection($"Data Source={dbPath}");
            db.Open();
            using var command = new SqliteCommand(sql, db);
            // count(*) comes back from SQLite as a 64-bit integer, hence the cast to long.
            return (long)command.ExecuteScalar()!;
        }

        [Fact]
        public void Help_PrintsUsageAndSucceeds()
        {
            var output = new StringWriter();
            var previous = Console.Out;
            // Console output is captured for this run and restored in finally, so later tests do
            // not write into this writer.
            Console.SetOut(output);
            int code;
            try
            {
                code = RunMain("help");
            }
            finally
            {
                Console.SetOut(previous);
            }

            Assert.Equal(0, code);
            Assert.Contains("merge {path_to_db1} -o {output_path}", output.ToString());
            Assert.Contains("merge {path_to_db1} {path_to_db2} -o {output_path}", output.ToString());
        }

        [Fact]
        public void Merge_OneDatabase_CopiesItsTablesIntoNewOutput()
        {
            var db1 = MakeAuditDb("one.db", "a.tif", "b.tif");
            var output = Path.Combine(_dir, "out.db");

            Assert.Equal(0, RunMain("merge", db1, "-o", output));

            // 'O''Brien' is SQL escaping for O'Brien. Two matching rows show that both inserted
            // rows were copied with their values.
            Assert.Equal(2, Count(output, "select count(*) from Completed_Work where Operator_Name = 'O''Brien' and Output_File_Size = 1234"));
            Assert.Equal(1, Count(output, "select count(*) from Routed_Work where Routed_To_Job_Type = 'Archive'"));
        }

        [Fact]
        public void Merge_TwoDatabases_AppendsRowsOfBoth()
        {
            var db1 = MakeAuditDb("one.db", "a.tif", "b.tif");
            var db2 = MakeAuditDb("two.db", "c.tif");
            var output = Path.Combine(_dir, "out.db");

            Assert.Equal(0, RunMain("merge", db1, db2, "-o", output));

            // Two rows come from one.db and one from two.db, which gives 3.
            Assert.Equal(3, Count(output, "select count(*) from Completed_Work"));
            Assert.Equal(1, Count(output, "select count(*) from Completed_Work where Input_Filename = 'c.tif'"));
            Assert.Equal(2, Count(output, "select count(*) from Routed_Work"));
        }

        /// <summary>
        /// The cases are: no arguments, an unknown command, a missing input, no -o option, two
        /// inputs whose names differ only in case, an output with a .txt extension, and an output
        /// that is the same as the input.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("upgrade")]
        [InlineData("merge {dir}/missing.db -o {dir}/out.db")]
        [InlineData("merge {dir}/one.db")]
        [InlineData("merge {dir}/one.db {dir}/ONE.db -o {dir}/out.db")]
        [InlineData("merge {dir}/one.db -o {dir}/out.txt")]
        [InlineData("merge {dir}/one.db -o {dir}/one.db")]
        public void WrongInput_FailsWithMinusOneAndWritesNoOutput(string commandLine)
        {
            MakeAuditDb("one.db", "a.tif");
            // Both inputs are made before every case, so only the command line decides the
            // failure.
            MakeAuditDb("ONE.db", "b.tif");

            // {dir} is replaced before splitting. Empty entries are removed, so the empty case
            // passes an empty array.
            var code = RunMain(commandLine.Replace("{dir}", _dir).Split(' ', StringSplitOptions.RemoveEmptyEntries));

            Assert.Equal(-1, code);
            Assert.False(File.Exists(Path.Combine(_dir, "out.db")));
        }

        [Fact]
        public void Merge_UnsupportedInputExtension_Fails()
        {
            var text = Path.Combine(_dir, "audit.csv");
            File.WriteAllText(text, "not a database");

            // The input is a text file with a .csv extension, not a database.
            Assert.Equal(-1, RunMain("merge", text, "-o", Path.Combine(_dir, "out.db")));
        }
    }
}
