using AutoMapper;
using Microsoft.AspNetCore.Components;
using PriraTor.RestSync.Domain.Entities;
using PriraTor.RestSync.Domain.Repositories;
using PriraTor.RestSync.Domain.Services;
using PriraTor.RestSync.ImportExport;
using PriraTor.RestSync.Persistence.SqlServer;
using PriraTor.RestSync.Persistence.SqlServer.Repositories;
using PriraTor.RestSync.SignalR;
using PriraTor.RestSync.UI.Blazor.Pages;

namespace PriraTor.RestSync.Api;

/// <summary>
/// Builds the service: 009's context and repositories, 008's import and export, the API, 010's
/// pages, 147's hub and 007's run of a project's jobs (on request and by its daily schedules).
/// RestSync:DatabaseProvider picks SqlServer (009 as shipped, migrated by its
/// DatabaseMigrator) or Sqlite (the same context on SQLite, created from the model);
/// ConnectionStrings:RestSync is handed to it.
/// </summary>
public static class RestSyncHost
{
    public static WebApplication Build(string[] args)
    {
        // Named after this assembly, so its static assets manifest is found wherever it is started from.
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(RestSyncHost).Assembly.GetName().Name,
        });
        // Started from the build output, the framework's script (blazor.web.js) is found through
        // the static web assets manifest in any environment.
        builder.WebHost.UseStaticWebAssets();
        var services = builder.Services;
        var provider = builder.Configuration["RestSync:DatabaseProvider"] ?? "SqlServer";
        var db_options = new AppDbContextOptions { ConnectionString = builder.Configuration.GetConnectionString("RestSync") };
        var use_sqlite = string.Equals(provider, "Sqlite", StringComparison.OrdinalIgnoreCase);

        services.AddSingleton(db_options);
        services.AddScoped<AppDbContext>(sp => use_sqlite ? new SqliteAppDbContext(db_options) : new AppDbContext(db_options));
        services.AddScoped<DatabaseMigrator>();
        services.AddScoped<IProjectRepository, ProjectRepository>();
        services.AddScoped<IConnectionProfileRepository, ConnectionProfileRepository>();
        services.AddScoped<IContinuationPointRepository, ContinuationPointRepository>();
        services.AddScoped<IOAuthAccessTokenRepository, OAuthAccessTokenRepository>();
        services.AddScoped<IImportExportService, ImportExportService>();
        services.AddSingleton<IFileDataSourceFactory<SftpConnectionProfile, SftpFileDataSource>, SftpFileDataSourceFactory>();
        // Its destination database is SQLite as well when the host's own store is.
        services.AddScoped(sp => ActivatorUtilities.CreateInstance<ProjectRunner>(sp, use_sqlite));
        services.AddHostedService<ScheduledRuns>();
        services.AddSingleton<IMapper>(sp => new MapperConfiguration(c => c.AddProfile<EntityToApiModelProfile>()).CreateMapper());

        services.AddSignalR();
        services.AddRazorComponents().AddInteractiveServerComponents();
        // The pages call the API of the site they are served from.
        services.AddScoped(sp => new HttpClient { BaseAddress = new Uri(sp.GetRequiredService<NavigationManager>().BaseUri) });

        var app = builder.Build();

        using (var scope = app.Services.CreateScope())
        {
            if (use_sqlite)
                scope.ServiceProvider.GetRequiredService<AppDbContext>().Database.EnsureCreated();
            else
                scope.ServiceProvider.GetRequiredService<DatabaseMigrator>().Migrate();
        }

        app.UseAntiforgery();
        app.MapStaticAssets();
        app.MapRestSyncApi();
        app.MapHub<NotificationHub>(NotificationHub.Path);
        app.MapRazorComponents<Components.App>()
            .AddInteractiveServerRenderMode()
            .AddAdditionalAssemblies(typeof(ProjectAdd).Assembly);
        return app;
    }
}
