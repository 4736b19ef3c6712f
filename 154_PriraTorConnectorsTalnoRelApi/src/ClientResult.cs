/*
 * Reports client calls as values rather than exceptions: a status, optional error text and, in the
 * generic form, an optional value. Each static factory sets the status together with its matching
 * field. All properties are init-only, so a result cannot change after it is created, and AsType
 * carries a non-success outcome over to a result of another type.
 */
namespace PriraTor.Connectors.TalnoRel.Api;

public class ClientResult<T> : ClientResult
{
    public T? Value { get; init; }

    /// <summary>
    /// The new modifier hides the base factories, so ClientResult&lt;T&gt;.Ok and its siblings
    /// return the generic type rather than the base one.
    /// </summary>
    public static new ClientResult<T> Ok(T? value) => new ClientResult<T> {Status = ResultStatus.Success, Value = value};
    public static new ClientResult<T> Cancel(string? error_message) => new ClientResult<T> {Status = ResultStatus.Cancelled, ErrorMessage = error_message};
    public static new ClientResult<T> Error(string? error_message) => new ClientResult<T> {Status = ResultStatus.Error, ErrorMessage = error_message};
    public static new ClientResult<T> Unauthorised(string? error_message) => new ClientResult<T> {Status = ResultStatus.Unauthorised, ErrorMessage = error_message};
}

public class ClientResult
{
    public ResultStatus Status { get; init; }
    public bool Success => Status == ResultStatus.Success;
    public bool Cancelled => Status == ResultStatus.Cancelled;
    public string? ErrorMessage { get; init; }

    /// <summary>
    /// Copies only Status and ErrorMessage; Value stays default, so this suits passing a failure
    /// along rather than a success that carries data.
    /// </summary>
    public ClientResult<T> AsType<T>() => new ClientResult<T>
    {
        ErrorMessage = ErrorMessage,
        Status = Status
    };

    public static ClientResult Ok() => new ClientResult {Status = ResultStatus.Success};
    public static ClientResult<T> Ok<T>(T value) => ClientResult<T>.Ok(value);
    public static ClientResult Cancel(string? error_message) => new ClientResult {Status = ResultStatus.Cancelled, ErrorMessage = error_message};
    public static ClientResult<T> Cancel<T>(string? error_message) => ClientResult<T>.Cancel(error_message);
    public static ClientResult Error(string? error_message) => new ClientResult {Status = ResultStatus.Error, ErrorMessage = error_message};
    public static ClientResult Unauthorised(string? error_message) => new ClientResult {Status = ResultStatus.Unauthorised, ErrorMessage = error_message};
}
