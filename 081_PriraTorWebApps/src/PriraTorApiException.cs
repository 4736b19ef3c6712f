// Missing from the shipped part: the error the service clients raise when a call to the API fails
// (Client.MapSwaggerException, PageClient, UsersClient, AccountClient, 212's IndexingClient).
using System;

namespace PriraTor.WebApps;

public class PriraTorApiException : Exception
{
    public PriraTorApiException(Exception innerException)
        : base("Request to the PriraTor API failed: " + innerException?.Message, innerException)
    {
    }
}
