/*
 * Result type for archive client calls: a status code plus an optional error message. Success is
 * true only for StatusCodes.Ok, so Error and Unauthorised both count as failures. The generic
 * subclass adds a Value and hides the base factories with `new` versions that return the typed
 * result.
 */
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.Archiver.Library;

public class ClientResult
{
    public StatusCodes StatusCode { get; protected set; }

    public bool Success => StatusCode == StatusCodes.Ok;
    public string? ErrorMessage { get; protected set; }

    public static ClientResult Ok()
    {
        return new ClientResult { StatusCode = StatusCodes.Ok };
    }

    public static ClientResult Error(string error_message)
    {
        return new ClientResult { StatusCode = StatusCodes.Error, ErrorMessage = error_message };
    }

    /// <summary>
    /// Carries over only the error message of another result; the status is always Error, even when
    /// the source was Unauthorised.
    /// </summary>
    public static ClientResult Error(ClientResult result)
    {
        return new ClientResult { StatusCode = StatusCodes.Error, ErrorMessage = result.ErrorMessage };
    }

    public static ClientResult Unauthorised(string error_message)
    {
        return new ClientResult { StatusCode = StatusCodes.Unauthorised, ErrorMessage = error_message };
    }
}

public class ClientResult<T> : ClientResult
{
    public T? Value { get; private set; }

    public static ClientResult<T> Ok(T value)
    {
        return new ClientResult<T> { StatusCode = StatusCodes.Ok, Value = value };
    }

    public static new ClientResult<T> Error(string error_message)
    {
        return new ClientResult<T> { StatusCode = StatusCodes.Error, ErrorMessage = error_message };
    }

    /// <summary>
    /// Turns any failed result, typed or not, into a typed failure without a Value.
    /// </summary>
    public static new ClientResult<T> Error(ClientResult result)
    {
        return new ClientResult<T> { StatusCode = StatusCodes.Error, ErrorMessage = result.ErrorMessage };
    }

    public static new ClientResult<T> Unauthorised(string error_message)
    {
        return new ClientResult<T> { StatusCode = StatusCodes.Unauthorised, ErrorMessage = error_message };
    }
}
