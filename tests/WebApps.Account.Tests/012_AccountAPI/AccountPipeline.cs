using System.IO.Abstractions;
using System.Security.Claims;
using System.Security.Principal;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Account.API.Controllers;
using PriraTor.WebApps.Account.Keys;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;
using PriraTor.WebApps.IndexingPermissions;

namespace WebApps.Account.Tests.AccountApi;

/// <summary>
/// The account API's request pipeline, joined the way 089's modules join it (MediatorModule, ProfileModule, KeyModule,
/// SettingsModule, GeneralModule, MvcModule): Autofac, MediatR's Mediator, 012's handlers scanned from its assembly,
/// the SQLite profile services, the key manager and settings over a "~/"-resolving file system, and the signed-in user
/// taken from the HTTP context. Only the host's pieces are test doubles: the root directory that "~" resolves to, the
/// in-memory SQLite connection, and 056's indexing permission cache (not in this build).
/// </summary>
public sealed class AccountPipeline : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"account-api-{Guid.NewGuid():N}");
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly IContainer _container;

    public RecordingPermissionCache PermissionCache { get; } = new();

    public AccountPipeline(Action<ContainerBuilder> register = null)
    {
        Directory.CreateDirectory(_root);
        _connection.Open();
        using (var context = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options))
        {
            context.Database.EnsureCreated();
        }

        var builder = new ContainerBuilder();

        // MediatorModule
        builder.RegisterSource(new Autofac.Features.Variance.ContravariantRegistrationSource());
        builder.RegisterType<Mediator>().As<IMediator>().InstancePerLifetimeScope();
        builder.Populate(new ServiceCollection());

        // The host's own services (the web host populates them into the container; the handlers take ILogger<T>)
        builder.Populate(new ServiceCollection().AddLogging());

        // RegisterMediatrHandlers over the account API's assembly
        builder.RegisterAssemblyTypes(typeof(AccountController).Assembly)
            .Where(t => t.GetInterfaces().Any(i =>
                i.IsClosedTypeOf(typeof(IRequestHandler<,>)) ||
                i.IsClosedTypeOf(typeof(IRequestHandler<>)) ||
                i.IsClosedTypeOf(typeof(INotificationHandler<>))))
            .AsImplementedInterfaces();

        // GeneralModule / MvcModule
        builder.RegisterInstance(new RootResolver(_root)).As<IPathResolverHelper>();
        builder.RegisterType<ResolvingFilesystem>().As<IFileSystem>().SingleInstance();
        builder.RegisterType<HttpContextAccessor>().As<IHttpContextAccessor>().SingleInstance();
        builder.Register<ClaimsPrincipal>(context => context.Resolve<IHttpContextAccessor>().HttpContext.User).As<IPrincipal>();
        builder.Register(_ => new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options))
            .As<StorageContext>().InstancePerLifetimeScope();
        builder.RegisterInstance(PermissionCache).As<IIndexingPermissionCache>();

        // SettingsModule
        builder.Register(context => new SettingsManager(@"~/App_Data/settings.xml", @"~/App_Data/Backups/Settings",
            context.Resolve<IFileSystem>(), @"~/App_Data/default-settings.xml")).SingleInstance();
        builder.Register(context => context.Resolve<SettingsManager>().Cached).As<SettingsModel>().InstancePerDependency();

        // ProfileModule
        builder.RegisterType<ProfileService>().AsImplementedInterfaces();
        builder.RegisterType<ProfileUserDefinedService>().AsImplementedInterfaces();
        builder.RegisterType<ProfileNotificationService>().AsImplementedInterfaces();
        builder.RegisterType<ProfileDelegatePermissionService>().AsImplementedInterfaces();
        builder.RegisterType<ProfileManagerService>().AsImplementedInterfaces();

        // KeyModule
        builder.RegisterType<KeyManagerService>().As<IKeyManagerService>().SingleInstance();

        register?.Invoke(builder);
        _container = builder.Build();
    }

    public SettingsManager Settings => _container.Resolve<SettingsManager>();

    public T Resolve<T>() where T : notnull => _container.Resolve<T>();

    public static ClaimsPrincipal User(string id, string email = null, params string[] roles)
    {
        var claims = new List<Claim> { new(ClaimTypes.NameIdentifier, id), new(ClaimTypes.Name, id) };
        if (email != null)
        {
            claims.Add(new Claim(ClaimTypes.Email, email));
        }

        claims.AddRange(roles.Select(role => new Claim(ClaimTypes.Role, role)));
        return new ClaimsPrincipal(new ClaimsIdentity(claims, "test"));
    }

    /// <summary>
    /// Sends a request as one HTTP request would: the user on the HTTP context, one lifetime scope.
    /// </summary>
    public async Task<TResponse> Send<TResponse>(ClaimsPrincipal user, IRequest<TResponse> request)
    {
        _container.Resolve<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = user };
        await using var scope = _container.BeginLifetimeScope();
        return await scope.Resolve<IMediator>().Send(request);
    }

    public async Task Send(ClaimsPrincipal user, IRequest request)
    {
        _container.Resolve<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = user };
        await using var scope = _container.BeginLifetimeScope();
        await scope.Resolve<IMediator>().Send(request);
    }

    public async Task<T> InScope<T>(Func<ILifetimeScope, Task<T>> action)
    {
        await using var scope = _container.BeginLifetimeScope();
        return await action(scope);
    }

    public void Dispose()
    {
        _container.Dispose();
        _connection.Dispose();
        if (Directory.Exists(_root))
        {
            Directory.Delete(_root, true);
        }
    }

    /// <summary>
    /// Resolves "~" to the test's own directory (089's PathResolverHelper resolves it to the site directory).
    /// </summary>
    private sealed class RootResolver(string root) : IPathResolverHelper
    {
        public string Resolve(string path) =>
            path.StartsWith("~") ? Path.Combine(root, path.TrimStart('~', '/', '\\')) : path;
    }

    /// <summary>
    /// Records which users' cached indexing permissions were dropped.
    /// </summary>
    public sealed class RecordingPermissionCache : IIndexingPermissionCache
    {
        public List<string> Cleared { get; } = new();

        public Task<IUserPermissions> GetOrAddPermissions(IPrincipal user, bool notificationPermission = false) =>
            throw new NotSupportedException();

        public Task ClearPermissionsForUser(string userId)
        {
            Cleared.Add(userId);
            return Task.CompletedTask;
        }

        public Task ClearPermissions()
        {
            Cleared.Add("*");
            return Task.CompletedTask;
        }

        public Task ClearQueueTypePermissions(Guid queueTypeId, string queueName) => Task.CompletedTask;
    }
}
