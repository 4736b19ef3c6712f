/*
 * Turns a service status into an exception: SUCCESS returns quietly, each failure status throws
 * its matching IntegrationException subclass with the given errors, and a null status throws
 * ArgumentNullException.
 */
using AutoMapper;
using PriraTor.IntegrationServices.Client;
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.WebApps.Integrations.Abstractions;

public static class IntegrationThrowHelper
{
    /// <summary>
    /// One AutoMapper instance, built once per process, that converts the client StatusCode enum
    /// into IntegrationStatusCode.
    /// </summary>
    private static readonly IMapper _mapper = new MapperConfiguration(expression =>
    {
        expression.CreateMap<StatusCode, IntegrationStatusCode>();
    }).CreateMapper();



    /// <summary>
    /// The NotNull attribute tells the compiler that statusCode is non-null once this method
    /// returns, because a null value throws.
    /// </summary>
    public static void ThrowIfNotSuccess([NotNull] StatusCode? statusCode, IEnumerable<string> errors)
    {
        if (statusCode is null)
            throw new ArgumentNullException(nameof(statusCode));

        switch (_mapper.Map<IntegrationStatusCode>(statusCode.Value))
        {
            case IntegrationStatusCode.UNAUTHORISED:
                throw new IntegrationUnauthorisedException(errors);
            case IntegrationStatusCode.FORBIDDEN:
                throw new IntegrationForbiddenException(errors);
            case IntegrationStatusCode.NOTFOUND:
                throw new IntegrationNotFoundException(errors);
            case IntegrationStatusCode.SERVICEUNAVAILABLE:
                throw new IntegrationServiceUnavailableException(errors);
            case IntegrationStatusCode.ERROR:
                throw new IntergationErrorException(errors);
            case IntegrationStatusCode.SUCCESS: return;

            // Throws for any mapped value that has no case above.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
