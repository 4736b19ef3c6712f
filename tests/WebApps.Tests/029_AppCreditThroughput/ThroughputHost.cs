using System.IO.Abstractions;
using System.Security.Cryptography;
using System.Text;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.License;

namespace WebApps.Tests.Throughput;

/// <summary>
/// The throughput parts as the web app joins them: the administration storage (SQLite file), the pool
/// repositories and MediatR handlers of the throughput parts, and the web-app licence manager. The licence
/// manager's key is a fresh public key, so a licence loaded here is never signed: its Status stays invalid.
/// </summary>
public sealed class ThroughputHost : IDisposable
{
    public string Root { get; } = Path.Combine(Path.GetTempPath(), $"throughput-{Guid.NewGuid():N}");

    public ServiceProvider Services { get; }

    public LicenseManager Licences { get; }

    public SettingsManager Settings { get; }

    public ConfigurationService Configuration { get; }

    public ThroughputHost(Action<IServiceCollection>? register = null)
    {
        Directory.CreateDirectory(Root);
        using var rsa = RSA.Create(2048);
        Settings = new SettingsManager(Path.Combine(Root, "settings.xml"), Path.Combine(Root, "backups"), new FileSystem(), null!);
        Configuration = new ConfigurationService(new ConfigurationBuilder().AddInMemoryCollection().Build(), Settings);
        Licences = new LicenseManager(new MemoryStream(Encoding.ASCII.GetBytes(rsa.ExportSubjectPublicKeyInfoPem())), Configuration);

        var options = new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(Root, "storage.db")};pooling=false;").Options;
        using (var storage = new SqliteStorageContext(options))
        {
            storage.Database.EnsureCreated();
        }

        var services = new ServiceCollection().AddLogging();
        services.AddSingleton(this);
        services.AddSingleton<ILicenseManager>(Licences);
        services.AddSingleton(Settings);
        services.AddSingleton(Configuration);
        services.AddTransient<StorageContext>(_ => new SqliteStorageContext(options));
        register?.Invoke(services);
        Services = services.BuildServiceProvider();
    }

    public IMediator Mediator => Services.GetRequiredService<IMediator>();

    public StorageContext Storage() => Services.GetRequiredService<StorageContext>();

    /// <summary>
    /// Loads a licence (unsigned: no key is made) whose modules carry the given options.
    /// </summary>
    public void LoadLicence(params (string Module, string Options)[] modules)
    {
        var xml = new StringBuilder($"<License><Id>{Guid.NewGuid()}</Id><Host>{Licences.HostName}</Host><Type>Full</Type><Expiry>2099-01-01T00:00:00</Expiry><LicensedModules>");
        foreach (var (module, options) in modules)
        {
            xml.Append($"<Module><Name>{module}</Name><Enabled>true</Enabled><Options>{options}</Options></Module>");
        }
        xml.Append("</LicensedModules><Signature>AAAA</Signature></License>");
        Licences.Load(new MemoryStream(Encoding.UTF8.GetBytes(xml.ToString())));
    }

    public static string Option(string name, string value) => $"<Option><Name>{name}</Name><Value>{value}</Value></Option>";

    public void Dispose()
    {
        Services.Dispose();
        if (Directory.Exists(Root))
        {
            Directory.Delete(Root, true);
        }
    }
}
