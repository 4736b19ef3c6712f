/*
 * Result objects that report a client call's outcome as Success, Error or Unauthorised instead of
 * throwing. The plain form carries a status and a message, and the generic form also carries a
 * value. IsSuccess and IsFailed are both derived from StatusCode, so Unauthorised counts as
 * failed. The static factories set the status together with the matching payload.
 */
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Connectors.Bellerio.ApiClients;

public class ClientResult : IClientResult
{
    /// <summary>
    /// These attributes let nullable analysis treat ErrorMessage as non-null once IsSuccess is
    /// false.
    /// </summary>
    [MemberNotNullWhen(false, nameof(ErrorMessage))]
    public bool IsSuccess => StatusCode == StatusCodes.Success;

    [MemberNotNullWhen(true, nameof(ErrorMessage))]
    public bool IsFailed => StatusCode != StatusCodes.Success;

    public StatusCodes StatusCode { get; protected set; }

    public string? ErrorMessage { get; protected set; }

    public static ClientResult Ok()
    {
        // The plain class has no required members, so a bare new ClientResult() also reads as
        // Success, because Success is the enum's zero value.
        return new ClientResult { StatusCode = StatusCodes.Success };
    }

    /// <summary>
    /// This forwards to the generic factory, so callers can write ClientResult.Ok(value) and have T
    /// inferred.
    /// </summary>
    public static ClientResult<T> Ok<T>(T value)
    {
        return ClientResult<T>.Ok(value);
    }

    public static ClientResult Error(string error_message)
    {
        return new ClientResult { StatusCode = StatusCodes.Error, ErrorMessage = error_message };
    }

    /// <summary>
    /// Only the message is copied. The status becomes Error even when the source was Unauthorised.
    /// </summary>
    public static ClientResult Error(ClientResult error_result)
    {
        return new ClientResult { StatusCode = StatusCodes.Error, ErrorMessage = error_result.ErrorMessage };
    }

    public static ClientResult Unauthorised(string error_message)
    {
        return new ClientResult { StatusCode = StatusCodes.Unauthorised, ErrorMessage = error_message };
    }
}

public class ClientResult<T> : IClientResult
{
    [MemberNotNullWhen(true, nameof(Value))]
    [MemberNotNullWhen(false, nameof(ErrorMessage))]
    public bool IsSuccess => StatusCode == StatusCodes.Success;

    [MemberNotNullWhen(false, nameof(Value))]
    [MemberNotNullWhen(true, nameof(ErrorMessage))]
    public bool IsFailed => StatusCode != StatusCodes.Success;

    /// <summary>
    /// Because this is required, any direct construction must name a status.
    /// </summary>
    public required StatusCodes StatusCode { get; init; }

    public string? ErrorMessage { get; protected set; }

    public T? Value { get; private set; }

    public static ClientResult<T> Ok(T value)
    {
        return new ClientResult<T> { StatusCode = StatusCodes.Success, Value = value };
    }

    public static ClientResult<T> Error(string error_message)
    {
        return new ClientResult<T> { StatusCode = StatusCodes.Error, ErrorMessage = error_message };
    }

    public static ClientResult<T> Unauthorised(string error_message)
    {
        return new ClientResult<T> { StatusCode = StatusCodes.Unauthorised, ErrorMessage = error_message };
    }
}
