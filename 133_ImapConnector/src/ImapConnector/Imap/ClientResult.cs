/*
 * Outcome of a client operation: a status code, an error message on failure and, in the generic
 * form, a value on success. Success is true only for StatusCodes.Ok. Error maps to ServerError and
 * Unauthorised to Unauthorised. Every factory sets StatusCode, because it is required.
 */
using PriraTor.Connectors.Sdk.Service;

namespace ImapConnector.Imap;

public class ClientResult
{
    public required StatusCodes StatusCode { get; init; }
    public bool Success => StatusCode == StatusCodes.Ok;
    public string ErrorMessage { get; init; }

    public static ClientResult Ok()
    {
        return new ClientResult
        {
            StatusCode = StatusCodes.Ok
        };
    }

    public static ClientResult<T> Ok<T>(T value)
    {
        return ClientResult<T>.Ok(value);
    }

    public static ClientResult Error(string error_message)
    {
        return new ClientResult
        {
            StatusCode = StatusCodes.ServerError,
            ErrorMessage = error_message
        };
    }

    public static ClientResult Unauthorised(string error_message)
    {
        return new ClientResult
        {
            StatusCode = StatusCodes.Unauthorised,
            ErrorMessage = error_message
        };
    }

    /// <summary>
    /// Carries a failure across to a typed result: status and message are copied, and Value is left
    /// at its default.
    /// </summary>
    public ClientResult<T> AsType<T>()
    {
        return new ClientResult<T>
        {
            StatusCode = StatusCode,
            ErrorMessage = ErrorMessage,
            Value = default
        };
    }
}

public class ClientResult<T> : ClientResult
{
    public T Value { get; init; }

    /// <summary>
    /// Hides the base factories with new, so calls on ClientResult&lt;T&gt; return the typed
    /// result.
    /// </summary>
    public static new ClientResult<T> Ok(T value)
    {
        return new ClientResult<T>
        {
            StatusCode = StatusCodes.Ok,
            Value = value
        };
    }

    public static new ClientResult<T> Error(string error_message)
    {
        return new ClientResult<T>
        {
            StatusCode = StatusCodes.ServerError,
            ErrorMessage = error_message
        };
    }

    public static new ClientResult<T> Unauthorised(string error_message)
    {
        return new ClientResult<T>
        {
            StatusCode = StatusCodes.Unauthorised,
            ErrorMessage = error_message
        };
    }
}
