/*
 * Describes how a client call ended as a status plus an optional error message, and a generic
 * subtype also carries a value. The generic record hides the base factory methods by name, so
 * calling them through ClientResult<T> yields the typed record. Success and Cancelled are computed
 * from Status, so Error, Unauthorised and NotFound all read as neither.
 */
namespace PriraTor.Connectors.Norvetra.Library;

public record ClientResult
{
    public ResultStatus Status { get; init; }

    public bool Success => Status == ResultStatus.Success;

    public bool Cancelled => Status == ResultStatus.Cancelled;

    public string? ErrorMessage { get; init; }

    /// <summary>
    /// Copies only Status and ErrorMessage into a typed result and leaves Value at its default,
    /// which lets an untyped failure be returned where a ClientResult&lt;T&gt; is expected.
    /// </summary>
    public ClientResult<T> AsType<T>()
    {
        return new ClientResult<T>
        {
            ErrorMessage = ErrorMessage,
            Status = Status
        };
    }

    public static ClientResult Ok() => new() { Status = ResultStatus.Success };

    /// <summary>
    /// Forwards to the typed factory so the value's type is inferred from the argument.
    /// </summary>
    public static ClientResult<T> Ok<T>(T value) => ClientResult<T>.Ok(value);

    public static ClientResult Cancel(string? error_message) => new()
        { Status = ResultStatus.Cancelled, ErrorMessage = error_message };

    public static ClientResult<T> Cancel<T>(string? error_message) => ClientResult<T>.Cancel(error_message);

    public static ClientResult Error(string? error_message) => new() { Status = ResultStatus.Error, ErrorMessage = error_message };

    public static ClientResult Unauthorised(string? error_message) => new()
        { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };
}

public record ClientResult<T> : ClientResult
{
    public T? Value { get; init; }

    /// <summary>
    /// Value may be null even when Status is Success, so Success alone does not show that a value
    /// is present.
    /// </summary>
    public new static ClientResult<T> Ok(T? value) => new() { Status = ResultStatus.Success, Value = value };

    public new static ClientResult<T> Cancel(string? error_message) =>
        new() { Status = ResultStatus.Cancelled, ErrorMessage = error_message };

    public new static ClientResult<T> Error(string? error_message) =>
        new() { Status = ResultStatus.Error, ErrorMessage = error_message };

    public new static ClientResult<T> Unauthorised(string? error_message) =>
        new() { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };

    /// <summary>
    /// NotFound exists only on the generic record; the untyped record has no factory for that
    /// status.
    /// </summary>
    public new static ClientResult<T> NotFound(string? error_message) =>
        new() { Status = ResultStatus.NotFound, ErrorMessage = error_message };
}
