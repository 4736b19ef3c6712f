// Written for the build: the outcome of an IEcmClient call (status, error message, value), as its callers read it.
namespace PriraTor.Connectors.VelviNix.Ecm.Library;

/// <summary>
/// Result of a client call that carries no value. Success is computed from Status, not stored, so
/// it always agrees with the status a factory set.
/// </summary>
public class EcmClientResult
{
    public bool Success => Status == ClientStatus.Success;

    public ClientStatus Status { get; init; }

    public string ErrorMessage { get; init; }

    /// <summary>
    /// The factories are the way to build results. Ok leaves ErrorMessage null, while Error and
    /// Unauthorised carry the text that callers pass on, as the lookup providers do with
    /// result.ErrorMessage.
    /// </summary>
    public static EcmClientResult Ok() => new() { Status = ClientStatus.Success };

    public static EcmClientResult Error(string error_message) => new() { Status = ClientStatus.Error, ErrorMessage = error_message };

    public static EcmClientResult Unauthorised(string error_message) => new() { Status = ClientStatus.Unauthorised, ErrorMessage = error_message };
}

/// <summary>
/// Adds a payload. The `new` Error and Unauthorised hide the base factories, so
/// EcmClientResult&lt;T&gt;.Error(...) returns the typed result, with Value left at default(T).
/// </summary>
public class EcmClientResult<T> : EcmClientResult
{
    public T Value { get; init; }

    public static EcmClientResult<T> Ok(T value) => new() { Status = ClientStatus.Success, Value = value };

    public static new EcmClientResult<T> Error(string error_message) => new() { Status = ClientStatus.Error, ErrorMessage = error_message };

    public static new EcmClientResult<T> Unauthorised(string error_message) => new() { Status = ClientStatus.Unauthorised, ErrorMessage = error_message };
}
