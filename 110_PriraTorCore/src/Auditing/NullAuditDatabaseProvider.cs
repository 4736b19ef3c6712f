using System.Data;
using System.Diagnostics;
using FluentResults;

namespace PriraTor.Core.Auditing
{
    // Null implementation used when the audit database is turned off or when there is no database provider. 
    // Reads, backups and initialisation are not expected and so will throw if they are attempted
    public class NullAuditDatabaseProvider : IAuditDatabaseProvider
    {
        /// <summary>
        /// Kept as a single shared Instance, since its constructor is private.
        /// </summary>
        public string IdColumnName { get; } = string.Empty;

        private NullAuditDatabaseProvider()
        {

        }

        public bool CanBeInitialised => false;
        public bool DatabaseExists => false;

        public DataTable ExecuteQuery(string query)
        {
            throw new UnreachableException("The Null Audit Database is not expected to be queried");
        }

        /// <summary>
        /// An empty date function lets callers build their SQL without a branch; writes never reach
        /// a database anyway.
        /// </summary>
        public string DateNowFunction()
        {
            return string.Empty;
        }

        public string QuoteDateValue(string value)
        {
            return value;
        }

        /// <summary>
        /// Writes are silently dropped and report zero rows affected.
        /// </summary>
        public int ExecuteNonQuery(string sql_query)
        {
            return 0;
        }

        public void BackupTo(string backup_directory)
        {
            throw new UnreachableException("The Null Audit Database is not expected to be backed up");
        }

        public Result Initialise()
        {
            throw new UnreachableException("The Null Audit Database is not expected to be initialised");
        }

        public void Close()
        {
            // do nothing 
        }

        public void ClearPool()
        {
            // do nothing
        }

        public static NullAuditDatabaseProvider Instance { get; } = new NullAuditDatabaseProvider();
    }
}
