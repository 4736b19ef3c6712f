// Written for the build: the outcome of IDiscoveryUnitOfWork.SaveChangesAsync, in the shape that
// Persistence.Sqlite's UnitOfWork builds it (Success, GeneralError, ContraintError, ConcurrencyError).
using System;

namespace PriraTor.AuthorityServer.Persistence
{
    public class DbCommitResult
    {
        public enum ResultCodes
        {
            Success,
            GeneralError,
            ConstraintError,
            ConcurrencyError
        }

        public ResultCodes Result { get; }

        /// <summary>
        /// Null on Success; otherwise the message of the failure.
        /// </summary>
        public string ErrorMessage { get; }

        /// <summary>
        /// The columns named by a failed constraint, when the database reported them.
        /// </summary>
        public string ConstraintColumns { get; private set; }

        /// <summary>
        /// The tracked entries that failed the concurrency check.
        /// </summary>
        public object[] ConflictingEntries { get; private set; } = Array.Empty<object>();

        public bool Succeeded => Result == ResultCodes.Success;

        private DbCommitResult(ResultCodes result, string error_message)
        {
            Result = result;
            ErrorMessage = error_message;
        }

        public static DbCommitResult Success() => new DbCommitResult(ResultCodes.Success, null);

        public static DbCommitResult GeneralError(string error_message) => new DbCommitResult(ResultCodes.GeneralError, error_message);

        public static DbCommitResult ContraintError(string error_message, string constraint_columns) =>
            new DbCommitResult(ResultCodes.ConstraintError, error_message) { ConstraintColumns = constraint_columns };

        public static DbCommitResult ConcurrencyError(string error_message, object[] entries) =>
            new DbCommitResult(ResultCodes.ConcurrencyError, error_message) { ConflictingEntries = entries ?? Array.Empty<object>() };
    }
}
