/*
 * Represents the outcome of a client call as a status plus an optional error message, with a
 * generic subclass that also carries a value. Static factories build each outcome. The generic
 * factories on the base class forward to the subclass so typed results can be created from either
 * type. Success and Cancelled are computed from Status rather than stored, so they cannot disagree
 * with it.
 */
namespace PriraTor.Connectors.Dropbox.Library
{
    public class ClientResult
    {
        /// <summary>
        /// Init-only, so a result's outcome is fixed once the factory or initializer has set it.
        /// </summary>
        public ResultStatus Status { get; init; }

        public bool Success => Status == ResultStatus.Success;

        public bool Cancelled => Status == ResultStatus.Cancelled;

        public string ErrorMessage { get; init; }

        /// <summary>
        /// Copies only the status and message, leaving Value at default(T), so a failure can be
        /// passed on under another result type without a value.
        /// </summary>
        public ClientResult<T> AsType<T>()
        {
            return new()
            {
                ErrorMessage = ErrorMessage,
                Status = Status
            };
        }

        public static ClientResult Ok()
        {
            return new()
            {
                Status = ResultStatus.Success
            };
        }

        /// <summary>
        /// Lets callers write ClientResult.Ok(value) with T inferred from the argument.
        /// </summary>
        public static ClientResult<T> Ok<T>(T value)
        {
            return ClientResult<T>.Ok(value);
        }

        public static ClientResult Cancel(string error_message)
        {
            return new()
            {
                Status = ResultStatus.Cancelled,
                ErrorMessage = error_message
            };
        }

        /// <summary>
        /// T cannot be inferred from a string argument, so callers must name it explicitly.
        /// </summary>
        public static ClientResult<T> Cancel<T>(string error_message)
        {
            return ClientResult<T>.Cancel(error_message);
        }

        public static ClientResult Error(string error_message)
        {
            return new()
            {
                Status = ResultStatus.Error,
                ErrorMessage = error_message
            };
        }

        public static ClientResult Unauthorised(string error_message)
        {
            return new()
            {
                Status = ResultStatus.Unauthorised,
                ErrorMessage = error_message
            };
        }
    }

    public class ClientResult<T> : ClientResult
    {
        public T Value { get; init; }

        /// <summary>
        /// The new modifier hides the base factories of the same name, so calls through
        /// ClientResult&lt;T&gt; return the typed result.
        /// </summary>
        public static new ClientResult<T> Ok(T value)
        {
            return new()
            {
                Status = ResultStatus.Success,
                Value = value
            };
        }

        public static new ClientResult<T> Cancel(string error_message)
        {
            return new()
            {
                Status = ResultStatus.Cancelled,
                ErrorMessage = error_message
            };
        }

        public static new ClientResult<T> Error(string error_message)
        {
            return new()
            {
                Status = ResultStatus.Error,
                ErrorMessage = error_message
            };
        }

        public static new ClientResult<T> Unauthorised(string error_message)
        {
            return new()
            {
                Status = ResultStatus.Unauthorised,
                ErrorMessage = error_message
            };
        }
    }
}
