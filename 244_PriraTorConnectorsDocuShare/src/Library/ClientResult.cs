/*
 * Carries the outcome of a client call as a success flag plus an error message, or, in the generic
 * form, a value. The setters are protected or private, so the values are fixed by the static Ok
 * and Error factories.
 */
namespace PriraTor.Connectors.DocuShare.Library;

public class ClientResult
{
    public bool Success { get; protected set; }

    public string ErrorMessage { get; protected set; }

    public static ClientResult Ok()
    {
        return new ClientResult { Success = true };
    }

    public static ClientResult Error(string error_message)
    {
        return new ClientResult {Success = false, ErrorMessage = error_message};
    }
}

public class ClientResult<T> : ClientResult
{
    public T Value { get; private set; }

    public static ClientResult<T> Ok(T value)
    {
        return new ClientResult<T>{Success = true, Value = value};
    }

    /// <summary>
    /// Hides the base Error so that ClientResult&lt;T&gt;.Error returns the typed result, with
    /// Value left at its default.
    /// </summary>
    public new static ClientResult<T> Error(string error_message)
    {
        return new ClientResult<T> { Success = false, ErrorMessage = error_message };
    }
}
