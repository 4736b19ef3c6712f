/*
 * Wraps the outcome of a client call as a status plus optional error text, and the generic
 * subclass adds a typed value. Factory methods build each status. The base class's generic Ok and
 * Cancel helpers forward to the subclass. The subclass hides the base factories with new, so calls
 * through ClientResult<T> return the typed result.
 */
namespace PriraTor.Connectors.FentaRen.AltusEcm.Library;

public class ClientResult
{
    public ResultStatus Status { get; init; }

    /// <summary>
    /// Success and Cancelled are computed from Status, so Error and Unauthorised results can only
    /// be told apart by reading Status.
    /// </summary>
    public bool Success => Status == ResultStatus.Success;
    public bool Cancelled => Status == ResultStatus.Cancelled;

    public string ErrorMessage { get; init; }

    /// <summary>
    /// Converts a result to a typed one by copying status and message. Value stays default, so this
    /// suits passing an error or cancellation on, not a success that carries data.
    /// </summary>
    public ClientResult<T> AsType<T>()
    {
        return new ClientResult<T>
        {
            ErrorMessage = ErrorMessage,
            Status = Status
        };
    }

    public static ClientResult Ok()
    {
        return new ClientResult { Status = ResultStatus.Success };
    }

    public static ClientResult<T> Ok<T>(T value)
    {
        return ClientResult<T>.Ok(value);
    }

    public static ClientResult Cancel(string error_message)
    {
        return new ClientResult { Status = ResultStatus.Cancelled, ErrorMessage = error_message };
    }

    public static ClientResult<T> Cancel<T>(string error_message)
    {
        return ClientResult<T>.Cancel(error_message);
    }

    public static ClientResult Error(string error_message)
    {
        return new ClientResult { Status = ResultStatus.Error, ErrorMessage = error_message };
    }

    public static ClientResult Unauthorised(string error_message)
    {
        return new ClientResult { Status = ResultStatus.Unauthorised, ErrorMessage = error_message };
    }
}

public class ClientResult<T> : ClientResult
{
    public T Value { get; init; }

    public new static ClientResult<T> Ok(T value)
    {
        return new ClientResult<T>
        {
            Status = ResultStatus.Success,
            Value = value
        };
    }

    public new static ClientResult<T> Cancel(string error_message)
    {
        return new ClientResult<T>
        {
            Status = ResultStatus.Cancelled,
            ErrorMessage = error_message
        };
    }

    public new static ClientResult<T> Error(string error_message)
    {
        return new ClientResult<T>
        {
            Status = ResultStatus.Error,
            ErrorMessage = error_message
        };
    }

    public new static ClientResult<T> Unauthorised(string error_message)
    {
        return new ClientResult<T>
        {
            Status = ResultStatus.Unauthorised,
            ErrorMessage = error_message
        };
    }
}
