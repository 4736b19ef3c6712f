/*
 * Describes the outcome of a database operation as a result code plus an optional message.
 * Instances come only from the static factories, each fixing the code. Concurrency failures also
 * record whether a GridProfile was among the entities that failed.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.Sqlite;
using PriraTor.AuthorityServer.LineItems.EntityFramework;
using PriraTor.AuthorityServer.LineItems.Logging;

namespace PriraTor.AuthorityServer.LineItems
{
    public class LineItemsDbResult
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
        /// Only ConcurrencyError sets this; results from every other factory leave it false.
        /// </summary>
        public bool GridProfileFailedConcurrencyChecks { get; private set; }

        /// <summary>
        /// Null for Success; otherwise the message passed to the factory.
        /// </summary>
        public String ErrorMessage { get; }

        /// <summary>
        /// Private so that each code is paired with its matching factory.
        /// </summary>
        private LineItemsDbResult(ResultCodes result, String error_message)
        {
            Result = result;
            ErrorMessage = error_message;
        }

        public static LineItemsDbResult Success()
        {
            return new LineItemsDbResult(ResultCodes.Success, null);
        }

        public static LineItemsDbResult GeneralError(String error_message)
        {
            return new LineItemsDbResult(ResultCodes.GeneralError, error_message);
        }

        public static LineItemsDbResult ContraintError(String error_message)
        {
            return new LineItemsDbResult(ResultCodes.ConstraintError, error_message);
        }

        public static LineItemsDbResult ConcurrencyError(String error_message, bool grid_profile_failed_concurrency_checks)
        {
            return new LineItemsDbResult(ResultCodes.ConcurrencyError, error_message) { GridProfileFailedConcurrencyChecks = grid_profile_failed_concurrency_checks };
        }
    }
}
