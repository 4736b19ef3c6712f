/*
 * Base for the service clients. A subclass supplies the logger, and every HttpClient it reads is
 * built on the handler given to the constructor or, if none was given, on a new default handler
 * that follows IgnoreSsl. SwaggerExceptions from the generated API can be turned into typed
 * exceptions by status code, each logged first.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using PriraTor.WebApps.API;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PriraTor.WebApps;

public abstract class Client : IDisposable
{
    protected abstract Microsoft.Extensions.Logging.ILogger Logger { get; }

    public HttpMessageHandler Handler { get; }

    protected Client(HttpMessageHandler handler = null)
    {
        Handler = handler;
    }

    private HttpMessageHandler getDefaultHandler()
    {
        return new DefaultHttpClientHandler(Logger) { IgnoreSslCertificateErrors = IgnoreSsl };
    }

    /// <summary>
    /// Each read builds a new HttpClient and picks the handler at that moment.
    /// </summary>
    protected HttpClient HttpClient => createClient();

    private HttpClient createClient()
    {
        var client = new HttpClient(Handler ?? getDefaultHandler());

        return client;
    }

    /// <summary>
    /// Read only when a default handler is built, so it does nothing if a handler was passed to the
    /// constructor.
    /// </summary>
    public bool IgnoreSsl { get; set; }

    public virtual void Dispose() => HttpClient.Dispose();

    /// <summary>
    /// Returns the exception instead of throwing it. A 401 or 403 is logged as a warning and any
    /// other code as an error.
    /// </summary>
    protected Exception MapSwaggerException(SwaggerException e)
    {
        switch (e.StatusCode)
        {
            case 401:
                Logger.LogWarning(e, "Request not authenticated");
                return new WebAppsAuthenticationException(e);
            case 403:
                Logger.LogWarning(e, "Access to resource forbidden");
                return new WebAppsAuthorizationException(e);
            default:
                Logger.LogError(e, "Response from service unsuccessful");
                return new PriraTorApiException(e);
        }
    }
}

public class WebAppsAuthenticationException : Exception
{
    public WebAppsAuthenticationException(Exception e) :
        base("Authorization is required, but not provided", e)
    {
    }
}

public class WebAppsAuthorizationException : Exception
{
    public WebAppsAuthorizationException(Exception e, string resource = null) :
        base("Cannot access resource due to insufficient permissions", e)
    {
        Resource = resource;
    }

    public string Resource { get; }
}
