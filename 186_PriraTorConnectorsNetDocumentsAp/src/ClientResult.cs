using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Connectors.NetDocuments.ApiClients;

/// <summary>How a call to the NetDocuments API ended.</summary>
public enum ResultStatus
{
    Success,
    Failed,
    InvalidConfiguration,
    TimedOut,
    Unauthorised,
    Cancelled,
    // The names the NetDocuments connector (102) uses: a failed call, and a refused sign-in (its service reports Fail
    // as an authentication error).
    Error = Failed,
    Fail = Unauthorised,
}

/// <summary>
/// Result of a client call that returns no value: its status and, when it failed, the message.
/// </summary>
public class ClientResult
{
    public ResultStatus Status { get; protected init; }

    public string? ErrorMessage { get; protected init; }

    [MemberNotNullWhen(false, nameof(ErrorMessage))]
    public bool Success => Status == ResultStatus.Success;

    public bool Cancelled => Status == ResultStatus.Cancelled;

    public static ClientResult Ok() => new() { Status = ResultStatus.Success };

    public static ClientResult<T> Ok<T>(T value) => ClientResult<T>.Ok(value);

    public static ClientResult Error(string error_message) => new() { Status = ResultStatus.Failed, ErrorMessage = error_message };

    public static ClientResult Unauthorised(string error_message) => new() { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };

    /// <summary>The same failure, as the result of a call that returns a value.</summary>
    public ClientResult<T> AsType<T>() => new() { Status = Status, ErrorMessage = ErrorMessage };
}

/// <summary>Result of a client call that returns a value (set only on success).</summary>
public class ClientResult<T> : ClientResult
{
    public T? Value { get; private init; }

    public static ClientResult<T> Ok(T value) => new() { Status = ResultStatus.Success, Value = value };

    public static new ClientResult<T> Error(string error_message) => new() { Status = ResultStatus.Failed, ErrorMessage = error_message };

    public static new ClientResult<T> Unauthorised(string error_message) => new() { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };

    public static ClientResult<T> Cancel(string error_message) => new() { Status = ResultStatus.Cancelled, ErrorMessage = error_message };
}
