/*
 * Carries the outcome of a client call as a ResultStatus plus an optional error message. Static
 * factories build success, cancellation, error and unauthorised results, Success and Cancelled are
 * derived from Status, and the generic overloads delegate to ClientResult<T>.
 */
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.Microsoft.OneDrive.Library
{
    public class ClientResult
    {
        public ResultStatus Status { get; init; }

        public bool Success => Status == ResultStatus.Success;

        public bool Cancelled => Status == ResultStatus.Cancelled;
        
        public string ErrorMessage { get; init; }

        /// <summary>
        /// Turns a non-generic result into a typed one with the same status and message, so a
        /// method returning ClientResult&lt;T&gt; can pass a failure on. No typed value is set
        /// here.
        /// </summary>
        public ClientResult<T> AsType<T>()
        {
            return new ClientResult<T>
            {
                ErrorMessage = ErrorMessage,
                Status = Status
            };
        }

        /// <summary>
        /// Ok leaves ErrorMessage null; the other factories store the message they are given.
        /// </summary>
        public static ClientResult Ok()
        {
            return new ClientResult
            {
                Status = ResultStatus.Success
            };
        }

        public static ClientResult<T> Ok<T>(T value)
        {
            return ClientResult<T>.Ok(value);
        }

        public static ClientResult Cancel(string error_message)
        {
            return new ClientResult
            {
                Status = ResultStatus.Cancelled,
                ErrorMessage = error_message
            };
        }

        public static ClientResult<T> Cancel<T>(string error_message)
        {
            return ClientResult<T>.Cancel(error_message);
        }

        public static ClientResult Error(string error_message)
        {
            return new ClientResult
            {
                Status = ResultStatus.Error,
                ErrorMessage = error_message
            };
        }

        public static ClientResult Unauthorised(string error_message)
        {
            return new ClientResult
            {
                Status = ResultStatus.Unauthorised,
                ErrorMessage = error_message
            };
        }
    }
}
