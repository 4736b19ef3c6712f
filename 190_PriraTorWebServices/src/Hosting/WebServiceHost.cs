// Hosts one web service in-process on Kestrel (written from its callers in Core, which hand it a startup's
// ConfigureServices and Configure): it listens on the start options' base address, over https when a certificate
// file is given, and logs through the logger factory it is given.
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebServices.Hosting;

/// <summary>
/// Start may run once per host. Stop leaves the built host in place, so only Dispose, which clears
/// it, lets Start run again.
/// </summary>
public sealed class WebServiceHost : IDisposable
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger _logger;
    private IHost? _host;

    public WebServiceHost(ILoggerFactory logger_factory)
    {
        _loggerFactory = logger_factory;
        _logger = logger_factory.CreateLogger(nameof(WebServiceHost));
    }

    /// <summary>
    /// Returns once the service listens; a bad address or certificate throws.
    /// </summary>
    public void Start(StartOptions options, Action<IServiceCollection> configure_services, Action<IApplicationBuilder> configure)
    {
        if (_host != null)
        {
            throw new InvalidOperationException("The web service host is already started");
        }

        // A relative or malformed address throws here before anything is built. The certificate
        // file is loaded whenever a path is given, even for an http address.
        var address = new Uri(options.BaseAddress);
        var certificate = string.IsNullOrEmpty(options.SslCertificateFile)
            ? null
            : X509CertificateLoader.LoadPkcs12FromFile(options.SslCertificateFile, options.SslCertificatePassword);

        // Default logging providers are cleared and the given factory is registered, so the
        // service's components log through the caller's factory.
        _host = new HostBuilder()
            .ConfigureLogging(logging => logging.ClearProviders())
            .ConfigureServices(services => services.AddSingleton(_loggerFactory))
            .ConfigureWebHost(web =>
            {
                web.UseKestrel(kestrel =>
                {
                    if (address.IsLoopback && address.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
                    {
                        kestrel.ListenLocalhost(address.Port, listen => UseHttps(listen, address, certificate));
                    }
                    else if (IPAddress.TryParse(address.Host, out var ip))
                    {
                        kestrel.Listen(ip, address.Port, listen => UseHttps(listen, address, certificate));
                    }
                    else
                    {
                        kestrel.ListenAnyIP(address.Port, listen => UseHttps(listen, address, certificate));
                    }
                });
                web.ConfigureServices(configure_services);
                web.Configure(configure);
            })
            .Build();

        // Blocks until Kestrel is bound, so a port already in use, or an https address with no
        // certificate, throws out of Start.
        _host.StartAsync().GetAwaiter().GetResult();
        _logger.LogInformation("Web service listening on {BaseAddress}", options.BaseAddress);
    }

    /// <summary>
    /// Only the address scheme decides: http listens in plain text even when a certificate was
    /// loaded.
    /// </summary>
    private static void UseHttps(Microsoft.AspNetCore.Server.Kestrel.Core.ListenOptions listen, Uri address, X509Certificate2? certificate)
    {
        if (address.Scheme == Uri.UriSchemeHttps)
        {
            if (certificate == null)
            {
                throw new InvalidOperationException($"An https address needs a certificate file: {address}");
            }

            listen.UseHttps(certificate);
        }
    }

    public void Stop()
    {
        // Waits for a graceful stop and does nothing before Start.
        _host?.StopAsync().GetAwaiter().GetResult();
    }

    public void Dispose()
    {
        _host?.Dispose();
        _host = null;
    }
}
