/*
 * Wraps the outcome of a client call as a status plus an optional error message and, in the
 * generic form, a value. The static factories on the non-generic class build each status, and
 * Ok<T> is the only one that sets a value. The implicit conversions between the two forms copy
 * only the status and the message. A failed non-generic result can therefore be returned from a
 * method typed ClientResult<T>, with Value left at its default.
 */
namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public class ClientResult : IClientResult
    {
        public required ResultStatus Status { get; init; }
        /// <summary>
        /// Success and Cancelled are derived from Status; Error and Unauthorised have no shorthand
        /// flag and must be read from Status.
        /// </summary>
        public bool Success { get { return Status == ResultStatus.Success; } }
        public bool Cancelled { get { return Status == ResultStatus.Cancelled; } }
        public string ErrorMessage { get; init; }

        public static ClientResult Ok()
        {
            return new ClientResult { Status = ResultStatus.Success };
        }

        public static ClientResult<T> Ok<T>(T value)
        {
            return new ClientResult<T> { Status = ResultStatus.Success, Value = value };
        }

        public static ClientResult Cancel(string error_message)
        {
            return new ClientResult { Status = ResultStatus.Cancelled, ErrorMessage = error_message };
        }

        public static ClientResult Error(string error_message)
        {
            return new ClientResult { Status = ResultStatus.Error, ErrorMessage = error_message };
        }

        public static ClientResult Unauthorised(string error_message)
        {
            return new ClientResult { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };
        }
    }

    public class ClientResult<T> : IClientResult
    {
        public required ResultStatus Status { get; init; }
        public bool Success { get { return Status == ResultStatus.Success; } }
        public bool Cancelled { get { return Status == ResultStatus.Cancelled; } }
        public string ErrorMessage { get; init; }
        public T Value { get; init; }

        /// <summary>
        /// Re-types a result for a different value type, usually to pass a failure on. The value is
        /// dropped, so the new result's Value is default(TOther).
        /// </summary>
        public ClientResult<TOther> AsType<TOther>()
        {
            return new ClientResult<TOther> { ErrorMessage = ErrorMessage, Status = Status };
        }

        public static implicit operator ClientResult<T>(ClientResult result)
        {
            return new ClientResult<T> { Status = result.Status, ErrorMessage = result.ErrorMessage };
        }

        public static implicit operator ClientResult(ClientResult<T> result)
        {
            return new ClientResult { Status = result.Status, ErrorMessage = result.ErrorMessage };
        }
    }
}
