/*
 * Wraps a table query result in ActionResult codes. Success gives UserAccepted with the table.
 * Cancelled gives UserCancelled with a fixed message, and Error gives Error with the caller's
 * message; both leave the table null.
 */
using System.Data;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    public class TableQueryResult : ActionResult<DataTable>
    {
        public TableQueryResult(ActionResult result, DataTable? value = null, string? error_message = null)
            : base(result, value, error_message)
        {
        }

        public static TableQueryResult Success(DataTable value) =>
            new TableQueryResult(ActionResult.UserAccepted, value);

        public static TableQueryResult Cancelled() =>
            new TableQueryResult(ActionResult.UserCancelled, error_message: "Operation was cancelled.");

        public static TableQueryResult Error(string error_message) =>
            new TableQueryResult(ActionResult.Error, error_message: error_message);
    }
}
