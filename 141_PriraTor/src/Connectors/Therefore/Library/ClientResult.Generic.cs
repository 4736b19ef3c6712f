/*
 * Carries the outcome of a client call as a status code plus either a value or an error message,
 * and is built through its static factories. Success and Cancelled are derived from StatusCode
 * each time they are read, so for Error and Unauthorised results both are false.
 */
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.Therefore.Library
{
    public class ClientResult<T>
    {
        public StatusCodes StatusCode { get; private set; }
        public bool Success => StatusCode == StatusCodes.Success;
        public bool Cancelled => StatusCode == StatusCodes.Cancelled;
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// Unlike the other properties, Value can still be set after the result is created.
        /// </summary>
        public T Value { get; set; }

        public static ClientResult<T> Ok(T value)
        {
            return new ClientResult<T>
            {
                StatusCode = StatusCodes.Success,
                Value = value
            };
        }

        public static ClientResult<T> Cancel() 
        {
            return new ClientResult<T>
            {
                StatusCode = StatusCodes.Cancelled
            };
        }

        public static ClientResult<T> Error(string error_message)
        {
            return new ClientResult<T>
            {
                StatusCode = StatusCodes.Error,
                ErrorMessage = error_message
            };
        }

        /// <summary>
        /// Copies only the message of a non-generic result and sets Error status whatever that
        /// result's status was; Value stays default(T).
        /// </summary>
        public static ClientResult<T> Error(ClientResult result)
        {
            return new ClientResult<T>
            {
                StatusCode = StatusCodes.Error,
                ErrorMessage = result.ErrorMessage
            };
        }

        public static ClientResult<T> Unauthorised(string error_message)
        {
            return new ClientResult<T>
            {
                StatusCode = StatusCodes.Unauthorised,
                ErrorMessage = error_message
            };
        }
    }
}
