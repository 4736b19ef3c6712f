/*
 * Starts a minimal web app on a loopback port that the OS picks and lets the test map its routes.
 * It records every request before routing, so tests can assert on the method, path with query,
 * body and headers. Endpoint is set only once Start has returned.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace WebApps.Admin.Tests.ApiClient;

/// <summary>
/// A web host on 127.0.0.1 that answers the admin API's routes the way the test sets them up, and
/// keeps every request it saw.
/// </summary>
internal sealed class ApiHost : IAsyncDisposable
{
    private readonly WebApplication _app;

    public List<(string Method, string PathAndQuery, string Body, Dictionary<string, string> Headers)> Requests { get; } = new();

    private ApiHost(WebApplication app) => _app = app;

    public string Endpoint { get; private set; }

    public static async Task<ApiHost> Start(Action<WebApplication> routes)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        // Port 0 asks the OS for a free port; the real address is read after StartAsync.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        var app = builder.Build();
        var host = new ApiHost(app);
        // This middleware is registered before the test's routes, so it sees every request,
        // whether or not a route matches.
        app.Use(async (context, next) =>
        {
            // Buffering lets the body be read here and rewound to 0, so the endpoint can still
            // read it afterwards.
            context.Request.EnableBuffering();
            var body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            context.Request.Body.Position = 0;
            // Headers are keyed case-insensitively, so tests can look them up in any case;
            // repeated values are joined by StringValues.ToString.
            host.Requests.Add((context.Request.Method, context.Request.Path + context.Request.QueryString, body,
                context.Request.Headers.ToDictionary(h => h.Key, h => h.Value.ToString(), StringComparer.OrdinalIgnoreCase)));
            await next();
        });
        routes(app);
        await app.StartAsync();
        host.Endpoint = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        return host;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
