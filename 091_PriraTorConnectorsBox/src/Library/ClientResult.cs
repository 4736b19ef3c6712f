/*
 * Carries the outcome of a Box client call as a status plus an optional message. The generic
 * subclass adds a value. Static factories create each outcome, and the extensions in the client
 * map the status onto SDK results.
 */
namespace PriraTor.Connectors.Box.Library
{
    public enum ResultStatus
    {
        Cancelled = 1,
        Error = 2,
        /// <summary>
        /// Success is zero, so a result created without setting Status counts as success.
        /// </summary>
        Success = 0,
        Unauthorised = 3
    }

    public class ClientResult
    {
        public ResultStatus Status { get; init; }

        public bool Success => Status == ResultStatus.Success;

        public bool Cancelled => Status == ResultStatus.Cancelled;

        public string? ErrorMessage { get; init; }

        /// <summary>
        /// Keeps the status and message but leaves Value at its default. This lets a failure move
        /// to another result type without a value.
        /// </summary>
        public ClientResult<T> AsType<T>() => new() { ErrorMessage = ErrorMessage!, Status = Status };

        public static ClientResult Ok() => new() { Status = ResultStatus.Success };

        public static ClientResult<T> Ok<T>(T value) => ClientResult<T>.Ok(value);

        public static ClientResult Cancel(string? error_message) => new() { Status = ResultStatus.Cancelled, ErrorMessage = error_message! };

        public static ClientResult<T> Cancel<T>(string? error_message) => ClientResult<T>.Cancel(error_message);

        public static ClientResult Error(string? error_message) => new() { Status = ResultStatus.Error, ErrorMessage = error_message! };

        public static ClientResult Unauthorised(string? error_message) => new() { Status = ResultStatus.Unauthorised, ErrorMessage = error_message! };
    }

    /// <summary>
    /// The new static factories hide the base ones, so ClientResult&lt;int&gt;.Error returns a
    /// typed result instead of a plain ClientResult.
    /// </summary>
    public class ClientResult<T> : ClientResult
    {
        public T Value { get; init; } = default!;

        public static new ClientResult<T> Ok(T value) => new() { Status = ResultStatus.Success, Value = value };

        public new static ClientResult<T> Cancel(string? error_message) => new() { Status = ResultStatus.Cancelled, ErrorMessage = error_message! };

        public new static ClientResult<T> Error(string? error_message) => new() { Status = ResultStatus.Error, ErrorMessage = error_message! };

        public new static ClientResult<T> Unauthorised(string? error_message) => new() { Status = ResultStatus.Unauthorised, ErrorMessage = error_message! };
    }
}
