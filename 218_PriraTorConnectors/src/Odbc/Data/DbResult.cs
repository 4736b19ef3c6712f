using System.Linq;

namespace PriraTor.Connectors.Odbc.Data
{
    /// <summary>
    /// Encapsulate the result of a SQL statement from DbConnectionUtil.ExecuteNonQuery().
    /// </summary>
    internal class DbResult
    {
        /// <summary>
        /// Succeeded is derived only from which constructor was used. A row count means success.
        /// </summary>
        public DbResult(int rows_affected)
        {
            RowsAffected = rows_affected;
            Succeeded = true;
        }

        /// <summary>
        /// An error message means failure, and RowsAffected stays 0.
        /// </summary>
        public DbResult(string error_message)
        {
            ErrorMessage = error_message;
            Succeeded = false;
        }

        /// <summary>
        /// The number of rows affected by the SQL statement. Only used in non-query scenarios such as UPDATE or INSERT.
        /// </summary>
        public virtual int RowsAffected { get; }

        public string ErrorMessage { get; }

        public bool Succeeded { get; }
    }
}
