using Microsoft.AspNetCore.Builder;
using NLog.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NSwag.AspNetCore;
using NSwag.Generation.AspNetCore;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Http;
using PriraTor.Environment.CommandLine;

namespace PriraTor.AuthorityServer.CommandLine;

/// <summary>
/// Generates a TypeScript client for the Authority Server API.
/// </summary>
public sealed class GenerateTypeScriptClientCommand : ICommand
{
    /// <summary>
    /// Registers the required --output-dir switch. Execute reads its first value, so the switch
    /// must be supplied before running.
    /// </summary>
    public GenerateTypeScriptClientCommand()
    {
        OutputDir = ArgumentBuilder.AddParameterSwitchExact(
            "--output-dir",
            "output directory",
            string.Empty,
            string.Empty,
            true);
    }

    public string VerbText => "generate-typescript-client";
    public string HelpDescription => "";

    public ArgumentDetails OutputDir { get; }

    public IList<ArgumentDetails> Arguments => new List<ArgumentDetails>
    {
        OutputDir
    };

    /// <summary>
    /// Kept out of the help listing, because HelpCommand only prints commands whose ShowHelp is
    /// true.
    /// </summary>
    public bool ShowHelp => false;

    public bool Execute(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        // ICommand.Execute is synchronous, so the async work is blocked on here. It always reports
        // true, and any failure surfaces as an exception instead.
        ExecuteAsync(context, logger_factory).GetAwaiter().GetResult();
        return true;
    }

    public async Task ExecuteAsync(AuthorityServerContext context, ILoggerFactory logger_factory)
    {
        var builder = WebApplication.CreateBuilder();
        builder.Logging.AddNLog();
        // Supplies a provider name so that Startup.ConfigureServices can register the database
        // services. The document is only generated here and no database is opened.
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string>()
        {
            // Default to Sqlite
            { "ConnectionStrings:DefaultConnection:ProviderName", "Microsoft.EntityFrameworkCore.Sqlite" }
        });

        var logger = logger_factory.CreateLogger<GenerateTypeScriptClientCommand>();

        var server_info = AuthorityServerInfoFactory.Create(context.Settings, logger);

        // The real service registrations are reused so that the OpenAPI document describes the
        // same controllers and models the server exposes.
        var startup = new Startup(logger, context, server_info, builder.Configuration);
        startup.ConfigureServices(builder.Services);

        // The document name "v1" must match the name passed to GenerateAsync below.
        builder.Services.AddOpenApiDocument(static (AspNetCoreOpenApiDocumentGeneratorSettings options, IServiceProvider services)
            =>
        {
            options.DocumentName = "v1";
        });

        var app = builder.Build();

        app.UseOpenApi();

        var output_dir = OutputDir.Values.First();

        logger.LogInformation("Generating TypeScript client to {Directory}", output_dir);

        // The document is written under the application directory, not the output directory,
        // because Kiota reads its input from a file path and CleanOutput clears the output
        // directory.
        var document_dir = Path.Combine(AppContext.BaseDirectory, "apidocs");
        Directory.CreateDirectory(document_dir);

        var document_path = Path.Combine(document_dir, "v1.json");

        var document = await app.Services.GetRequiredService<NSwag.Generation.IOpenApiDocumentGenerator>()
            .GenerateAsync("v1");

        await File.WriteAllTextAsync(document_path, document.ToJson());

        var configuration = new Kiota.Builder.Configuration.GenerationConfiguration()
        {
            OpenAPIFilePath = document_path,
            Language = Kiota.Builder.GenerationLanguage.TypeScript,
            OutputPath = output_dir,
            ClientNamespaceName = "AuthorityServer",
            ClientClassName = "ApiClient",
            CleanOutput = true,
            ClearCache = true
        };

        var builder_ = new Kiota.Builder.KiotaBuilder(
            logger_factory.CreateLogger<Kiota.Builder.KiotaBuilder>(),
            configuration,
            new HttpClient(),
            false);

        await builder_.GenerateClientAsync();
    }
}
