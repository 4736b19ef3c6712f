/*
 * Builds SQLite CREATE TABLE statements for the four tables the reader queries, each returned as
 * one string made by joining fragments with spaces. Completed_Work has 25 columns. Current_Work
 * and Deleted_Work share the same eight columns in the same order, and Routed_Work has those eight
 * plus two routing columns at the end.
 */
namespace PriraTor.MigrateDb
{
    class SqliteCreateTablesScripts
    {
        /// <summary>
        /// Without 'if not exists', this statement fails on a database that already holds the
        /// table.
        /// </summary>
        public static string CreateCompletedWorkScript()
        {
            // SQLite gives VARCHAR(n) columns text affinity without enforcing n, and DATETIME
            // columns numeric affinity. Operator_Name lacks the NULL marker, but it still accepts
            // nulls because no NOT NULL is given.
            var script = new[]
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

            // Each fragment carries its own trailing comma, so the space separator only divides
            // tokens, giving 'create table Completed_Work ( Date_Time DATETIME NULL, ... )'.
            return string.Join(" ", script);
        }

        public static string CreateCurrentWorkScript()
        {
            // The comma after ')' is a C# trailing comma in the initializer and adds no array
            // element.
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
                ")",
            };

            return string.Join(" ", script);
        }

        public static string CreateDeletedWorkScript()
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

            return string.Join(" ", script);
        }

        public static string CreateRoutedWorkScript()
        {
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

            // No statement terminator is appended; each script is a single statement.
            return string.Join(" ", script);
        }
    }
}
