/*
 * Wraps the outcome of an API call as a status code and an optional error message. Results are
 * built through static factories, since the setters are protected or private. The generic subclass
 * adds a Value that only its Ok factory sets. Its factories hide the base ones with new, so calls
 * through ClientResult<T> return the typed result.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Apis;

/// <summary>
/// basic result from API operations
/// </summary>
public class ClientResult
{
    public StatusCodes StatusCode { get; protected set; }

    /// <summary>
    /// Unauthorised results also report false here, as only the Success code counts.
    /// </summary>
    public bool Success => StatusCode == StatusCodes.Success;

    public string? ErrorMessage { get; protected set; }

    public static ClientResult Ok()
    {
        return new ClientResult()
        {
            StatusCode = StatusCodes.Success
        };
    }

    /// <summary>
    /// T is inferred from the argument, so Ok(list) yields a ClientResult of that list's type.
    /// </summary>
    public static ClientResult<T> Ok<T>(T value)
    {
        return ClientResult<T>.Ok(value);
    }

    public static ClientResult Error(string error_message)
    {
        return new ClientResult()
        {
            StatusCode = StatusCodes.Error,
            ErrorMessage = error_message
        };
    }

    /// <summary>
    /// Only the message is copied; the status becomes Error even if the source was Unauthorised.
    /// </summary>
    public static ClientResult Error(ClientResult error_result)
    {
        return new ClientResult()
        {
            StatusCode = StatusCodes.Error,
            ErrorMessage = error_result.ErrorMessage
        };
    }

    public static ClientResult Unauthorised(string error_message)
    {
        return new ClientResult()
        {
            StatusCode = StatusCodes.Unauthorised,
            ErrorMessage = error_message
        };
    }
}

/// <summary>
/// API Result with return value
/// </summary>
/// <typeparam name="T">the value type returned from an API operation</typeparam>
public class ClientResult<T> : ClientResult
{
    public static new ClientResult<T> Ok(T value)
    {
        return new ClientResult<T>()
        {
            StatusCode = StatusCodes.Success,
            Value = value
        };
    }

    /// <summary>
    /// Error and Unauthorised results leave this at its default, null for reference types.
    /// </summary>
    public T? Value { get; private set; }

    public static new ClientResult<T> Error(string error_message)
    {
        return new ClientResult<T>() { StatusCode = StatusCodes.Error, ErrorMessage = error_message };
    }

    public static new ClientResult<T> Unauthorised(string error_message)
    {
        return new ClientResult<T>() { StatusCode = StatusCodes.Unauthorised, ErrorMessage = error_message };
    }

    /// <summary>
    /// Turns an untyped failure into a typed one, keeping its message but always setting
    /// Unauthorised.
    /// </summary>
    public static new ClientResult<T> Unauthorised(ClientResult error_result)
    {
        return new ClientResult<T>() { StatusCode = StatusCodes.Unauthorised, ErrorMessage = error_result.ErrorMessage };
    }
}
