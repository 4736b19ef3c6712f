using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.Therefore.Library;

/// <summary>
/// Result of a client action
/// </summary>
public class ClientResult
{
    /// <summary>
    /// Status Code
    /// </summary>
    public StatusCodes StatusCode { get; private set; }
    
    /// <summary>
    /// Indicates whether the Status Code was OK
    /// </summary>
    public bool Success => StatusCode == StatusCodes.Ok;
    
    /// <summary>
    /// Indicates whether the Status Code was Cancelled
    /// </summary>
    public bool Cancelled => StatusCode == StatusCodes.Cancel;

    /// <summary>
    /// Error Message (if applicable)
    /// </summary>
    public string? ErrorMessage { get; private set; }

    /// <summary>
    /// Create an instance with an OK result.
    /// </summary>
    /// <returns></returns>
    public static ClientResult Ok()
    {
        return new ClientResult()
        {
            StatusCode = StatusCodes.Ok
        };
    }

    /// <summary>
    /// Create an instance with a Cancelled result.
    /// </summary>
    /// <returns></returns>
    public static ClientResult Cancel()
    {
        return new ClientResult()
        {
            StatusCode = StatusCodes.Cancel
        };
    }

    /// <summary>
    /// Create an instance with an error result.
    /// </summary>
    /// <param name="error_message">Error Message</param>
    /// <returns></returns>
    public static ClientResult Error(string? error_message)
    {
        return new ClientResult()
        {
            StatusCode = StatusCodes.Error,
            ErrorMessage = error_message,
        };
    }

    /// <summary>
    /// Create an instance with an error result from an an existing instance.
    /// </summary>
    /// <param name="result">Existing result</param>
    /// <returns></returns>
    public static ClientResult Error(ClientResult result)
    {
        return new ClientResult()
        {
            StatusCode = StatusCodes.Error,
            ErrorMessage = result.ErrorMessage
        };
    }

    /// <summary>
    /// Create an instance with an unauthorised result.
    /// </summary>
    /// <param name="error_message">Error Message</param>
    /// <returns></returns>
    public static ClientResult Unauthorised(string? error_message)
    {
        return new ClientResult
        {
            StatusCode = StatusCodes.Unauthorised,
            ErrorMessage = error_message,
        };
    }
}
