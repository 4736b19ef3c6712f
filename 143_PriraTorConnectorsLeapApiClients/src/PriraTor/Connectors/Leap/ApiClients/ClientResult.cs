using PriraTor.Connectors.Leap.ApiClients.Models;

namespace PriraTor.Connectors.Leap.ApiClients;

/// <summary>
/// Outcome of a LeapClient call (written for the build: the connector (146) reads Status, Success, Cancelled and
/// ErrorMessage, and returns a failed typed result where an untyped one is expected).
/// </summary>
public class ClientResult
{
    public ResultStatus Status { get; init; }

    public string? ErrorMessage { get; init; }

    /// <summary>The error details the service sent with a failed reply, when it sent any.</summary>
    public IErrorResponse? Error { get; init; }

    public bool Success => Status == ResultStatus.Success;

    public bool Cancelled => Status == ResultStatus.Cancelled;

    public static ClientResult Ok() => new() { Status = ResultStatus.Success };

    public static ClientResult Failure(ResultStatus status, string? error_message, IErrorResponse? error = null)
        => new() { Status = status, ErrorMessage = error_message, Error = error };
}

/// <summary>
/// Outcome of a LeapClient call that returns a value; Value is set only on success.
/// </summary>
public class ClientResult<T> : ClientResult
{
    public T? Value { get; init; }

    public static ClientResult<T> Ok(T value) => new() { Status = ResultStatus.Success, Value = value };

    public static new ClientResult<T> Failure(ResultStatus status, string? error_message, IErrorResponse? error = null)
        => new() { Status = status, ErrorMessage = error_message, Error = error };
}
