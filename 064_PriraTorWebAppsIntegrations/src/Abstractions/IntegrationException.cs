using System.Diagnostics.CodeAnalysis;

namespace PriraTor.WebApps.Integrations.Abstractions;

/// <summary>
/// Base of every exception that IntegrationThrowHelper throws, so one catch handles all status
/// failures.
/// </summary>
public class IntegrationException : Exception
{
    public IntegrationException(string message,
        IEnumerable<string> errors = null) : base(message)
    {
        // Errors stays null when the caller passes no list.
        Errors = errors;
    }
    public IEnumerable<string> Errors { get; }
}
// The HTTP call to the Integration Service is not authorised at the server level.
// This exception will be thrown when the Integration Service calls the External System and recieves an Unauthorised status.
public class IntegrationUnauthorisedException : IntegrationException
{
    /// <summary>
    /// Thrown by IntegrationThrowHelper for UNAUTHORISED. Only the error list varies between
    /// throws.
    /// </summary>
    [SetsRequiredMembers]
    public IntegrationUnauthorisedException(IEnumerable<string> errors) 
        : base("Authorisation is invalid or missing for this connector", errors)
    { }
}
// The HTTP call to the Integration Service is not authorised at the service level.
// This exception will be thrown when an SDK detects an explicit Forbidden status from the Integration Service.
public class IntegrationForbiddenException : IntegrationException
{
    /// <summary>
    /// Thrown by IntegrationThrowHelper for FORBIDDEN.
    /// </summary>
    [SetsRequiredMembers]
    public IntegrationForbiddenException(IEnumerable<string> errors) 
        : base("Provided authorisation for this connector is invalid.", errors)
    { }
}
// An Integration Service could not find the resource it was asked for.
public class IntegrationNotFoundException : IntegrationException
{
    /// <summary>
    /// Thrown by IntegrationThrowHelper for NOTFOUND.
    /// </summary>
    [SetsRequiredMembers]
    public IntegrationNotFoundException(IEnumerable<string> errors) 
        : base("Integration could not find resource", errors)
    { }
}
// The Integration Service is unavailable or in an erroneous state.
// This exception will be thrown when an SDK detects a Service Unavailable status from the Integration Service.
public class IntegrationServiceUnavailableException : IntegrationException
{
    /// <summary>
    /// Thrown by IntegrationThrowHelper for SERVICEUNAVAILABLE.
    /// </summary>
    [SetsRequiredMembers]
    public IntegrationServiceUnavailableException(IEnumerable<string> errors) 
        : base("Integration is currently unavailable, or in an errornous state.", errors)
    { }
}
// The HTTP call to the Integration Service failed due to a server error.
// This exception will be thrown when an SDK detects an internal error status from the Integration Service.
public class IntergationErrorException : IntegrationException
{
    /// <summary>
    /// Thrown by IntegrationThrowHelper for ERROR.
    /// </summary>
    [SetsRequiredMembers]
    public IntergationErrorException(IEnumerable<string> errors) 
        : base("Integration encountered an error in processing the request.", errors)
    { }
}
